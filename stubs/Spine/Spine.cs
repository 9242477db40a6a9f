// Stand-in for the Spine runtime (spine-csharp and spine-unity): skeleton data with animations and
// their events, an AnimationState whose tracks play, queue and loop those animations and raise Start,
// Event and Complete, and the SkeletonAnimation component that advances it every frame. Nothing is
// drawn. The skeleton data is placeholder data that the host builds: new SkeletonData() then
// AddAnimation(name, duration, ("event", time) ...), wrapped in a SkeletonDataAsset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class ExposedList<T>
    {
        internal readonly List<T> list = new List<T>();
        public int Count { get { return list.Count; } }
        public T this[int index] { get { return list[index]; } set { list[index] = value; } }
    }

    public class EventData
    {
        internal string name;
        public EventData(string name) { this.name = name; }
        public string Name { get { return name; } }
    }

    public class Event
    {
        public Event(float time, EventData data) { Time = time; Data = data; }
        public EventData Data { get; private set; }
        public float Time { get; private set; }
    }

    public class Animation
    {
        internal string name;
        internal float duration;
        internal readonly List<Event> events = new List<Event>();
        public Animation(string name, float duration) { this.name = name; this.duration = duration; }
        public string Name { get { return name; } }
        public float Duration { get { return duration; } set { duration = value; } }
    }

    public class SkeletonData
    {
        readonly List<Animation> animations = new List<Animation>();
        readonly List<EventData> events = new List<EventData>();

        public Animation AddAnimation(string name, float duration, params (string eventName, float time)[] keys)
        {
            Animation animation = new Animation(name, duration);
            foreach ((string eventName, float time) in keys)
            {
                EventData data = FindEvent(eventName);
                if (data == null) events.Add(data = new EventData(eventName));
                animation.events.Add(new Event(time, data));
            }
            animation.events.Sort((a, b) => a.Time.CompareTo(b.Time));
            animations.Add(animation);
            return animation;
        }

        public Animation FindAnimation(string animationName) { return animations.Find(a => a.name == animationName); }
        public EventData FindEvent(string eventDataName) { return events.Find(e => e.name == eventDataName); }
    }

    public class Skeleton
    {
        internal string skin;
        public Skeleton(SkeletonData data) { Data = data; }
        public SkeletonData Data { get; private set; }
        public float R = 1, G = 1, B = 1, A = 1;
        /// <summary>
        /// Only the name is kept, so an unknown skin is accepted and nothing changes; spine-csharp
        /// looks the skin up in the skeleton data and throws ArgumentException when it is missing.
        /// </summary>
        public void SetSkin(string skinName) { skin = skinName; }
    }

    public class TrackEntry
    {
        internal Animation animation;
        internal int trackIndex;
        internal bool loop;
        internal float delay, trackTime, lastTime, mixDuration;
        internal bool applied;
        internal TrackEntry next;
        public Animation Animation { get { return animation; } }
        public int TrackIndex { get { return trackIndex; } }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        static readonly Animation EmptyAnimation = new Animation("<empty>", 0);
        readonly SkeletonData data;
        readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();

        public event TrackEntryDelegate Start, Complete;
        public event TrackEntryEventDelegate Event;

        /// <summary>
        /// This takes SkeletonData where spine-csharp's AnimationState takes an AnimationStateData,
        /// so no mix times are set between animations; the only mix is the one passed for an empty
        /// animation.
        /// </summary>
        public AnimationState(SkeletonData data) { this.data = data; }
        public float TimeScale { get; set; } = 1f;
        public ExposedList<TrackEntry> Tracks { get { return tracks; } }

        public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

        Animation Find(string animationName)
        {
            Animation animation = data.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
            return animation;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, Find(animationName), loop);
        }
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            TrackEntry entry = NewEntry(trackIndex, animation, loop, 0f);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            return AddAnimation(trackIndex, Find(animationName), loop, delay);
        }
        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            return Queue(NewEntry(trackIndex, animation, loop, 0f), delay);
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            TrackEntry entry = NewEntry(trackIndex, EmptyAnimation, false, mixDuration);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay)
        {
            return Queue(NewEntry(trackIndex, EmptyAnimation, false, mixDuration), delay);
        }

        public void ClearTracks()
        {
            tracks.list.Clear();
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count) tracks[trackIndex] = null;
        }

        static TrackEntry NewEntry(int trackIndex, Animation animation, bool loop, float mixDuration)
        {
            return new TrackEntry { trackIndex = trackIndex, animation = animation, loop = loop, mixDuration = mixDuration };
        }

        // A queued entry starts once the previous one's track time reaches its delay. A delay <= 0 is
        // counted from the end of the previous entry (its current loop when looping), less the mix.
        TrackEntry Queue(TrackEntry entry, float delay)
        {
            TrackEntry last = GetCurrent(entry.trackIndex);
            if (last == null)
            {
                entry.delay = Math.Max(delay, 0f);
                SetCurrent(entry.trackIndex, entry);
                return entry;
            }
            while (last.next != null) last = last.next;
            if (delay <= 0)
            {
                float duration = last.animation.duration;
                // A non-looping previous entry ends at its duration even when its track time is
                // already past it, whereas spine-csharp counts from the later of the two. For
                // example, with duration 1, track time 1.5 and delay 0, the delay becomes 1, so
                // the next update (track time 1.6) starts the new entry at 0.6.
                float end = duration;
                if (last.loop && duration > 0) end = duration * ((int)(last.trackTime / duration) + 1);
                else if (duration <= 0) end = last.trackTime;
                delay += end - entry.mixDuration;
            }
            entry.delay = delay;
            last.next = entry;
            return entry;
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex) tracks.list.Add(null);
            tracks[trackIndex] = entry;
            if (Start != null) Start(entry);
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null) continue;
                float step = delta;
                if (entry.delay > 0)
                {
                    entry.delay -= step;
                    if (entry.delay > 0) continue;
                    step = -entry.delay;
                    entry.delay = 0;
                }
                entry.trackTime += step;
                while (entry != null)
                {
                    if (!Apply(entry, i)) break;
                    TrackEntry next = entry.next;
                    if (next != null && entry.trackTime >= next.delay)
                    {
                        next.trackTime = entry.trackTime - next.delay;
                        next.delay = 0;
                        SetCurrent(i, next);
                        if (!Current(next, i)) break;
                        entry = next;
                        continue;
                    }
                    // An empty animation with nothing after it ends its track once its mix is done.
                    if (next == null && entry.animation == EmptyAnimation && entry.trackTime >= entry.mixDuration && tracks[i] == entry)
                        tracks[i] = null;
                    break;
                }
            }
        }

        // Raises the events crossed since the last update and Complete at each loop's end. Returns
        // false when a handler replaced or cleared the entry.
        bool Apply(TrackEntry entry, int trackIndex)
        {
            float from = entry.applied ? entry.lastTime : -1f, to = entry.trackTime;
            entry.applied = true;
            entry.lastTime = to;
            float duration = entry.animation.duration;
            int firstLoop = 0, lastLoop = 0;
            if (entry.loop && duration > 0)
            {
                firstLoop = (int)(Math.Max(from, 0f) / duration);
                lastLoop = (int)(to / duration);
            }
            for (int k = firstLoop; k <= lastLoop; k++)
            {
                float start = k * duration;
                foreach (Spine.Event e in entry.animation.events)
                {
                    float at = start + e.Time;
                    if (at > from && at <= to && e.Time <= duration)
                    {
                        if (Event != null) Event(entry, e);
                        if (!Current(entry, trackIndex)) return false;
                    }
                }
                float end = start + duration;
                if (end > from && end <= to)
                {
                    if (Complete != null) Complete(entry);
                    if (!Current(entry, trackIndex)) return false;
                }
            }
            return true;
        }

        bool Current(TrackEntry entry, int trackIndex) { return trackIndex < tracks.Count && tracks[trackIndex] == entry; }
    }
}

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineEvent : Attribute { }

    public class SkeletonDataAsset : ScriptableObject
    {
        SkeletonData skeletonData;
        public SkeletonDataAsset() { }
        public SkeletonDataAsset(SkeletonData data) { skeletonData = data; }
        /// <summary>
        /// This returns the data given to the constructor, or null after the parameterless one, and
        /// quiet is ignored; spine-unity builds the data from the asset's skeleton file and atlas.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet) { return skeletonData; }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        Skeleton skeleton;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        protected bool valid { get { return skeleton != null; } }

        void Awake() { Initialize(false); }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            skeleton = null;
            if (skeletonDataAsset == null || skeletonDataAsset.GetSkeletonData(false) == null) return;
            skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        public bool loop;
        [SerializeField] string _animationName;
        Spine.AnimationState state_;

        public Spine.AnimationState AnimationState { get { Initialize(false); return state_; } }
        public Spine.AnimationState state { get { return AnimationState; } }

        public string AnimationName
        {
            get
            {
                TrackEntry entry = AnimationState != null ? state_.GetCurrent(0) : null;
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                // Setting the name that track 0 already plays restarts it and raises Start again;
                // spine-unity's setter returns early when that name is already set.
                _animationName = value;
                if (state_ == null) { Initialize(false); return; }
                if (string.IsNullOrEmpty(value)) state_.ClearTrack(0);
                else state_.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state_ = null;
            if (!valid) return;
            state_ = new Spine.AnimationState(Skeleton.Data);
            if (!string.IsNullOrEmpty(_animationName)) state_.SetAnimation(0, _animationName, loop);
        }

        void Update()
        {
            if (valid && state_ != null) state_.Update(Time.deltaTime * timeScale);
        }
    }
}
