/*
 * Keeps one instance alive across scenes, stores a base resolution, and at startup applies the
 * saved quality by scaling that resolution down. SetQuality sets the full-screen resolution and
 * saves the choice.
 */
using UnityEngine;

public class QualityDisplay : MonoBehaviour
{
    public static QualityDisplay Instance = null;

    public Quality quality
    {
        get
        {
           return  (Quality)PlayerPrefs.GetInt("Quality", 0);
        }
    }
    int width;
    int height;
    private void Awake()
    {
        // The first instance persists; later ones destroy themselves before touching the screen.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        width = PlayerPrefs.GetInt("ScreenWidth", Screen.width);
        height = PlayerPrefs.GetInt("ScreenHeight", Screen.height);
        SetQuality(quality);
    }
    public void SetQuality(Quality quality)
    {
        // Divisor is 1 for Default and High, 2 for Normal and 4 for Low. At a base of 1920×1080,
        // Low gives 480×270. Integer division drops any remainder.
        int d = 1;

        if(quality == Quality.Default)
        {
            d = 1;
        }

        if (quality == Quality.High)
        {
            d = 1;
        }

        if(quality == Quality.Normal)
        {
            d = 2;
        }

        if (quality == Quality.Low)
        {
            d = 4;
        }

        Screen.SetResolution(width / d, height / d, true);

        PlayerPrefs.SetInt("Quality", (int)quality);
    }
    /// <summary>
    /// Default is 0, the value read when nothing is saved.
    /// </summary>
    public enum Quality
    {
        Default,
        Low,
        Normal,
        High,
    }
}
