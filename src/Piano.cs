/*
 * Plays the AudioSource clip at a pitch set by a note index, with twenty keys mapped to
 * consecutive indices starting at pitch. It reuses or adds AudioSources so that notes can overlap.
 * Each frame it also draws the listener's spectrum as debug lines.
 */
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class Piano: MonoBehaviour {
    [SerializeField]
    int pitch = 0;
    AudioClip audioClip;
    string[] keys;
    void Start() {
        audioClip = GetComponent<AudioSource>().clip;
        keys = new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "q", "w", "e", "r", "t", "y", "u", "i","o","p" };
    }

    public void Play(int indexNote) {
        AudioSource[] listAudio = GetComponents<AudioSource>();
        bool playing = false;
        for (int i = 0; i < listAudio.Length; i++) {
            AudioSource audio = listAudio[i];
            // Six steps per octave: index 6 gives pitch 2, index 3 about 1.414, and index -6 gives
            // 0.5.
            float notePitch = Mathf.Pow(2, (float)indexNote / 6);
            // Takes the first source that is idle or already at this pitch; in the second case the
            // source restarts and cuts off its earlier note.
            if (!audio.isPlaying || audio.pitch == notePitch) {
                playing = true;
                audio.pitch = notePitch;
                audio.Play();
                break;
            }
        }
        // When every source is busy at another pitch, a new source is added with the clip saved in
        // Start.
        if (!playing) {
            AudioSource audio = gameObject.AddComponent<AudioSource>();
            audio.clip = audioClip;
            audio.pitch = Mathf.Pow(2, (float)indexNote / 6);
            audio.Play();
        }
    }
    void Update() {
        for (int i = 0; i < keys.Length; i++) {
            if (Input.GetKeyDown(keys[i])) {
                Play(pitch + i);
            }
        }
        // Reads 256 bins from channel 0 (GetSpectrumData needs a power of two) and draws them
        // mirrored about y=0, 0.2 units apart with heights ×10. The loop stops one bin short
        // because it reads the next bin.
        float[] spectrum = new float[256];
        AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.Triangle);
        for (int i = 0; i < spectrum.Length - 1; i++) {
            float level = spectrum[i] * 10;
            Debug.DrawLine(new Vector3(i / 5f, 0), new Vector3(i / 5f, level));
            Debug.DrawLine(new Vector3(i / 5f, 0), new Vector3(i / 5f, -level));

            float nextLevel = spectrum[i + 1] * 10;

            Debug.DrawLine(new Vector3(i / 5f, level), new Vector3((i + 1) / 5f, nextLevel), Color.cyan);
            Debug.DrawLine(new Vector3(i / 5f, -level), new Vector3((i + 1) / 5f, -nextLevel), Color.cyan);
        }
    }
}
