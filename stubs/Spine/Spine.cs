// Stand-in for the Spine runtime (namespace Spine): skeleton, skins, animations, events and the track-based AnimationState; no bones, no rendering.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        internal readonly List<Event> events = new List<Event>();

        // Stand-in constructor: the start may describe an animation by its name, length and events.
        public Animation(string name, float duration, params Event[] events)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Duration = duration;
            if (events != null)
            {
                this.events.AddRange(events);
                this.events.Sort((a, b) => a.Time.CompareTo(b.Time));
            }
        }

        public string Name { get; }

        public float Duration { get; set; }

        public override string ToString() => Name;
    }

    public class EventData
    {
        public EventData(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }

        public override string ToString() => Name;
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public EventData Data { get; }

        public float Time { get; }

        public override string ToString() => Data.Name;
    }

    public class Skin
    {
        public Skin(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }

        public override string ToString() => Name;
    }

    // What a skeleton data asset holds here: its animations (with lengths) and nothing to draw.
    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();

        /// <summary>
        /// This returns null for a null name, since no Animation can carry a null name, whereas the
        /// spine-runtimes FindAnimation throws ArgumentNullException for a null name.
        /// </summary>
        public Animation FindAnimation(string animationName)
        {
            foreach (var animation in Animations)
            {
                if (animation.Name == animationName)
                {
                    return animation;
                }
            }

            return null;
        }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public SkeletonData Data { get; }

        public Skin Skin { get; private set; }

        public float ScaleX { get; set; } = 1f;

        public float ScaleY { get; set; } = 1f;

        public float Time { get; set; }

        public void SetSkin(string skinName)
        {
            // Here any non-empty name makes a fresh Skin, whether or not the data has one, whereas
            // the spine-runtimes SetSkin(string) looks the skin up in the data and throws
            // ArgumentException when it is not found.
            Skin = string.IsNullOrEmpty(skinName) ? null : new Skin(skinName);
        }

        public void Update(float delta)
        {
            Time += delta;
        }
    }

    public class TrackEntry
    {
        internal float trackLast = -1f;
        internal float animationLast = -1f;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
            AnimationEnd = animation.Duration;
        }

        public int TrackIndex { get; }

        public Animation Animation { get; }

        public bool Loop { get; set; }

        public bool Reverse { get; set; }

        public float TrackTime { get; set; }

        public float TimeScale { get; set; } = 1f;

        public float AnimationStart { get; set; }

        public float AnimationEnd { get; set; }

        public float AnimationTime
        {
            get
            {
                if (Loop)
                {
                    float length = AnimationEnd - AnimationStart;
                    return length == 0f ? AnimationStart : TrackTime % length + AnimationStart;
                }

                return Math.Min(TrackTime + AnimationStart, AnimationEnd);
            }
        }

        public bool IsComplete => TrackTime >= AnimationEnd - AnimationStart;

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate End;
        public event AnimationState.TrackEntryDelegate Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        internal void OnStart() => Start?.Invoke(this);

        internal void OnEnd() => End?.Invoke(this);

        internal void OnComplete() => Complete?.Invoke(this);

        internal void OnEvent(Spine.Event e) => Event?.Invoke(this, e);

        public override string ToString() => Animation.Name;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        private readonly SkeletonData _data;
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            // Null data is replaced by an empty SkeletonData, so every name falls back to a
            // zero-length animation, whereas the spine-runtimes AnimationState constructor throws
            // ArgumentNullException on null data.
            _data = data ?? new SkeletonData();
        }

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        public float TimeScale { get; set; } = 1f;

        // An animation the data does not describe has length 0, so it is complete at once.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // The spine-runtimes SetAnimation(int, string, bool) throws ArgumentException for a
            // name the data cannot find, instead of building an empty animation as done here.
            var animation = _data.FindAnimation(animationName) ?? new Animation(animationName, 0f);
            return SetAnimation(trackIndex, animation, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null)
            {
                throw new ArgumentNullException(nameof(animation));
            }

            if (trackIndex < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(trackIndex));
            }

            var old = GetCurrent(trackIndex);
            var entry = new TrackEntry(trackIndex, animation, loop);
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }

            _tracks[trackIndex] = entry;
            if (old != null)
            {
                old.OnEnd();
                End?.Invoke(old);
            }

            entry.OnStart();
            Start?.Invoke(entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        public void ClearTrack(int trackIndex)
        {
            var old = GetCurrent(trackIndex);
            if (old == null)
            {
                return;
            }

            _tracks[trackIndex] = null;
            old.OnEnd();
            End?.Invoke(old);
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            foreach (var entry in _tracks)
            {
                if (entry != null)
                {
                    entry.TrackTime += delta * entry.TimeScale;
                }
            }
        }

        // Fires the events whose time the tracks passed and Complete at the end of each loop (once for a non-looping entry).
        public bool Apply(Skeleton skeleton)
        {
            bool applied = false;
            foreach (var entry in _tracks.ToArray())
            {
                if (entry == null || GetCurrent(entry.TrackIndex) != entry)
                {
                    continue;
                }

                applied = true;
                float animationLast = entry.animationLast;
                float animationTime = entry.AnimationTime;
                float length = entry.AnimationEnd - entry.AnimationStart;
                if (!entry.Reverse)
                {
                    FireEvents(entry, animationLast, animationTime, length);
                }

                bool complete;
                if (entry.Loop)
                {
                    complete = length == 0f || entry.trackLast % length > entry.TrackTime % length
                        || entry.TrackTime - entry.trackLast >= length && entry.trackLast >= 0f;
                }
                else
                {
                    complete = animationTime >= entry.AnimationEnd && animationLast < entry.AnimationEnd;
                }

                entry.animationLast = animationTime;
                entry.trackLast = entry.TrackTime;
                if (complete)
                {
                    entry.OnComplete();
                    Complete?.Invoke(entry);
                }
            }

            return applied;
        }

        private void FireEvents(TrackEntry entry, float last, float time, float length)
        {
            var events = entry.Animation.events;
            if (events.Count == 0)
            {
                return;
            }

            bool wrapped = entry.Loop && length > 0f && time < last;
            foreach (var e in events)
            {
                bool fire = wrapped
                    ? e.Time > last || e.Time <= time
                    : e.Time > last && e.Time <= time;
                if (fire)
                {
                    entry.OnEvent(e);
                    Event?.Invoke(entry, e);
                }
            }
        }
    }
}
