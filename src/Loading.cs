/*
 * Static front end for a scene-switch overlay held in the loading field, which is set in Awake;
 * Pause, Resume and LoadScene do nothing while that field is null. LoadScene shows the overlay,
 * stores the target name and plays CloseLoading. Load then switches synchronously to that stored
 * name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    private string sceneName;
    [SerializeField] private TextMesh textLoading;
    public static Loading loading = null;

    public static string nameCurrentScene
    {
        get
        {
            return SceneManager.GetActiveScene().name;
        }
    }
    private void Awake()
    {
        loading = this;
    }
    /// <summary>
    /// Pause and Resume freeze and restart the overlay's animation by setting the Animator speed to
    /// 0 or 1.
    /// </summary>
    public static void Pause()
    {
        if (loading != null)
        {
            loading.GetComponent<Animator>().speed = 0;
        }
    }
    public static void Resume()
    {
        if (loading != null)
        {
            loading.GetComponent<Animator>().speed = 1;
        }
    }
    public static void LoadScene(string sceneName)
    {
        if (loading != null)
        {
            // Resetting timeScale keeps the overlay animation running if the game was paused
            // through time scale.
            Time.timeScale = 1;
            loading.gameObject.SetActive(true);
            loading.textLoading.text = LoadData.textManager.textBoardLoading.textLoading + "...";
            loading.sceneName = sceneName;
            loading.GetComponent<Animator>().Play("CloseLoading");
            AudioManager.ChangeAudioBackgroundStatic("SoundLoading");
        }
    }
    public static AsyncOperation LoadAsync(string sceneName)
    {
        return SceneManager.LoadSceneAsync(sceneName);
    }
    private void Load()
    {
        SceneManager.LoadScene(sceneName);
    }
    private void PlaySoundSword()
    {
        AudioManager.PlayStatic("Loading");
    }
    private void PlaySoundCloseDoor()
    {
        AudioManager.PlayStatic("LoadingCloseDoor");
    }
    private void PlaySoundOpenDoor()
    {
        AudioManager.PlayStatic("LoadingOpenDoor");
    }
}
