/*
 * Sets up the start screen. On its first Start in a session, it shows a fake loading screen and
 * hides the UI until that screen reports completion. It then sets frame rate, quality, music and
 * mute icons and begins loading the Menu scene in the background. Button releases arrive in
 * OnUpOver, which plays a click sound, opens boards, toggles volumes or starts the move to Menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class StartGameManager : MonoBehaviour
{
    [SerializeField] private GameObject buttonPlay;
    [SerializeField] private GameObject loading;
    [SerializeField] private GameObject loadingFake;
    [SerializeField] private GameObject ui;
    [SerializeField] private GameObject boardLanguage;
    [SerializeField] private GameObject boardInfo;
    [SerializeField] private GameObject muteAudio;
    [SerializeField] private GameObject muteSound;
    [SerializeField] private TextMesh textIntro;

    /// <summary>
    /// This is static, so it keeps its value across scene loads and the fake loading runs once per
    /// session.
    /// </summary>
    public static bool turnOff = false ;
    private void Start()
    {
        SetName();
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += OnUpOver;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        if (!turnOff)
        {
            loading.SetActive(false);
            loadingFake.SetActive(true);
            ui.SetActive(false);
            loadingFake.GetComponent<LoadingFake>().OnComplete = () =>
            {
                ui.SetActive(true);
            };
            turnOff = true;
        }
        AudioManager.ChangeAudioBackgroundStatic("SoundStartGame");
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        QualitySettings.SetQualityLevel(0);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SetStateButtonMusic();
        // Activation is held, so the Menu scene loads in the background without replacing this
        // one.
        Loading.LoadAsync("Menu").allowSceneActivation = false;
    }
    private void SetName()
    {
         textIntro.text = LoadData.textManager.textIntro;
    }
    private void OnUpOver(GameObject button)
    {
        // Any object whose name contains Button gets the click sound, before the more specific
        // checks below.
        if(button.name.Contains("Button"))
        {
            AudioManager.PlayStatic("Click");
        }

        if (button == buttonPlay)
        {
            loading.SetActive(true);
            Loading.LoadScene("Menu");
        }

        if (button.name == ("ButtonLanguage"))
        {
            boardLanguage.GetComponent<BoardManager>().TurnOn();
        }

        if (button.name == ("ButtonInfo"))
        {
            boardInfo.GetComponent<BoardManager>().TurnOn();
        }

        if (button.name == ("ButtonMusic"))
        {
            // Volume toggles between 0 and 1: any nonzero value, such as 0.4, goes to 0, and 0
            // goes to 1.
            float audioValue = AudioManager.volumeAudio;
            if (audioValue != 0)
            {
                AudioManager.volumeAudio = 0;
            }
            else
            {
                AudioManager.volumeAudio = 1;
            }
            muteAudio.SetActive(AudioManager.volumeAudio <= 0);
        }

        if (button.name == ("ButtonSound"))
        {
            float soundValue = AudioManager.volumeSoundFx;
            if (soundValue != 0)
            {
                AudioManager.volumeSoundFx = 0;
            }
            else
            {
                AudioManager.volumeSoundFx = 1;
            }
            muteSound.SetActive(AudioManager.volumeSoundFx <= 0);
        }
    }
    private void SetStateButtonMusic()
    {
        muteAudio.SetActive(AudioManager.volumeAudio <= 0);
        muteSound.SetActive(AudioManager.volumeSoundFx <= 0);
    }
}
