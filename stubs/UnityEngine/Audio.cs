// Stand-in for Unity's audio (UnityEngine.AudioSource, AudioClip, AudioListener): a source keeps its
// clip, volume, pitch and loop, and plays for the clip's length (real time, times pitch) or for as long
// as it loops. Clips have a name and a length and no samples; nothing sounds.
// Host side: AudioClip.Create("SoundGamePlay1", 95f).
using System;

namespace UnityEngine
{
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public class AudioClip : Object
    {
        readonly float clipLength;
        AudioClip(string name, float length)
        {
            this.name = name;
            clipLength = length;
        }
        public static AudioClip Create(string name, float length) { return new AudioClip(name, length); }
        public float length { get { return clipLength; } }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        bool playing;
        float startedAt;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool isPlaying
        {
            get { return playing && m_Clip != null && (loop || (Time.unscaledTime - startedAt) * Math.Abs(pitch) < m_Clip.length); }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTime;
        }
        public void Stop() { playing = false; }

        void OnDisable() { playing = false; }
    }

    public static class AudioListener
    {
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
    }
}
