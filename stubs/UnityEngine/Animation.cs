// Stand-in for Unity's Mecanim Animator and animation clips (UnityEngine.Animator, AnimationClip,
// RuntimeAnimatorController) and the legacy Animation component. A controller is the host's list of
// clips, one state per clip named after it, the first one being the default state. The animator plays
// one state at a time, advances it every frame and calls each animation event's method on the
// GameObject (SendMessage) when its time is crossed. A trigger, or a bool set true, plays the state of
// that name if there is one (a bool set false goes back to the default state). Nothing is drawn.
// Host side: new RuntimeAnimatorController(new AnimationClip("in", 1f).AddEvent(1f, "Load"), ...).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }

    public class AnimationClip : Object
    {
        readonly float clipLength;
        readonly bool looping;
        internal readonly List<(float time, string functionName)> events = new List<(float, string)>();

        public AnimationClip(string name, float length, bool loop = false)
        {
            this.name = name;
            clipLength = length;
            looping = loop;
        }
        public float length { get { return clipLength; } }
        public bool isLooping { get { return looping; } }

        public AnimationClip AddEvent(float time, string functionName)
        {
            events.Add((time, functionName));
            events.Sort((a, b) => a.time.CompareTo(b.time));
            return this;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        readonly AnimationClip[] clips;
        public RuntimeAnimatorController(params AnimationClip[] clips) { this.clips = clips; }
        public AnimationClip[] animationClips { get { return clips; } }
        internal AnimationClip Find(string stateName) { return Array.Find(clips, c => c.name == stateName); }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        AnimationClip current;
        float time;
        bool fresh;
        int plays;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                current = null;
                if (isActiveAndEnabled) PlayDefault();
            }
        }

        void OnEnable() { if (current == null) PlayDefault(); }
        void OnDisable() { current = null; }

        void PlayDefault()
        {
            if (m_Controller != null && m_Controller.animationClips.Length > 0) Enter(m_Controller.animationClips[0], 0f);
        }

        void Enter(AnimationClip clip, float seconds)
        {
            current = clip;
            time = seconds;
            fresh = true;
            plays++;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimationClip clip = Find(stateName);
            // An unknown state name is ignored silently here; Unity's Animator logs a warning that
            // the state could not be found.
            if (clip == null) return;
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (clip != current) Enter(clip, 0f);
            }
            else Enter(clip, normalizedTime * clip.length);
        }

        public void PlayInFixedTime(string stateName, int layer, float fixedTime)
        {
            AnimationClip clip = Find(stateName);
            if (clip != null) Enter(clip, fixedTime);
        }

        AnimationClip Find(string stateName)
        {
            if (m_Controller == null || !gameObject.activeInHierarchy) return null;
            return m_Controller.Find(stateName);
        }

        /// <summary>
        /// This plays the state from its start through Play with normalized time 0, so a trigger
        /// restarts the state even when it is already playing; Unity's triggers only feed
        /// transitions and are not state names.
        /// </summary>
        public void SetTrigger(string name) { Play(name, 0, 0f); }

        public void SetBool(string name, bool value)
        {
            if (value) Play(name);
            else if (current != null && current.name == name) PlayDefault();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (current == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo { normalizedTime = current.length > 0 ? time / current.length : 1f };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = current } };
        }

        void Update()
        {
            if (current == null) return;
            float from = time;
            time += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            bool includeStart = fresh;
            fresh = false;
            AnimationClip clip = current;
            int play = plays;
            float length = clip.length;
            int first = 0, last = 0;
            if (clip.isLooping && length > 0)
            {
                first = Mathf.FloorToInt(from / length);
                last = Mathf.FloorToInt(time / length);
            }
            for (int k = first; k <= last; k++)
            {
                foreach ((float at, string functionName) in clip.events.ToArray())
                {
                    float t = k * length + at;
                    if ((t > from || includeStart && t == from) && t <= time)
                    {
                        gameObject.SendMessage(functionName);
                        if (plays != play || !isActiveAndEnabled) return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The body is empty, so the legacy Animation component has none of Unity's members here and
    /// nothing it holds is played.
    /// </summary>
    public class Animation : Behaviour { }
}
