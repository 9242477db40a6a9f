using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds and its background music by name. The clips are loaded from
/// Resources/Sound by the names that AudioList and the callers use. The volumes are saved.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;
    private AudioSource audioBackground;
    private readonly List<AudioSource> listSoundFx = new List<AudioSource>();

    private static AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject audioManager = new GameObject("AudioManager");
                DontDestroyOnLoad(audioManager);
                instance = audioManager.AddComponent<AudioManager>();
                instance.audioBackground = audioManager.AddComponent<AudioSource>();
                instance.audioBackground.loop = true;
            }
            return instance;
        }
    }

    public static float volumeAudio
    {
        get { return PlayerPrefs.GetFloat("VolumeAudio", 1); }
        set
        {
            PlayerPrefs.SetFloat("VolumeAudio", value);
            Instance.audioBackground.volume = value;
        }
    }

    public static float volumeSoundFx
    {
        get { return PlayerPrefs.GetFloat("VolumeSoundFx", 1); }
        set { PlayerPrefs.SetFloat("VolumeSoundFx", value); }
    }

    public static void PlayStatic(string nameSound)
    {
        Instance.Play(nameSound);
    }

    /// <summary>
    /// Switches the background music to the named clip and returns the source that plays it.
    /// </summary>
    public static AudioSource ChangeAudioBackgroundStatic(string nameSound)
    {
        AudioSource background = Instance.audioBackground;
        background.clip = Resources.Load<AudioClip>("Sound/" + nameSound);
        background.volume = volumeAudio;
        background.Play();
        return background;
    }

    private void Play(string nameSound)
    {
        // A source that has finished its clip is used again.
        AudioSource source = listSoundFx.Find(s => !s.isPlaying);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            listSoundFx.Add(source);
        }
        source.clip = Resources.Load<AudioClip>("Sound/" + nameSound);
        source.volume = volumeSoundFx;
        source.Play();
    }
}
