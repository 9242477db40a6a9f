/*
 * Shows a frame rate once per second, taken from the last frame's unscaled duration rather than an
 * average.
 */
using System.Collections;
using TMPro;
using UnityEngine;
public class PerfomanceGame : MonoBehaviour
{
    [SerializeField]
    TextMeshPro textShowInfo;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(UpdateDelayControl());
    }
    IEnumerator UpdateDelayControl()
    {
        while (true)
        {
            UpdateDelay();
            yield return new WaitForSeconds(1);
        }
    }
    void UpdateDelay()
    {
        // Truncates: a 0.016 s frame gives 62, not 63.
        int fps = (int)(1 / Time.unscaledDeltaTime);
        textShowInfo.text = $"FPS: {fps}";
    }
}
