// Stand-in for the Spine runtime (skeletal animation, a renderer): animation states with durations and event keys, no drawing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string name;
        public string Name { get { return name; } }
    }

    public class EventData
    {
        public string name;
        public string Name { get { return name; } }
    }

    public class Event
    {
        public EventData Data;
        public override string ToString() { return Data.name; }
    }

    public class TrackEntry
    {
        public Animation animation;
        public float TimeScale = 1f;
        public bool Loop;
        internal float time, duration;
        internal bool finished;
        public override string ToString() { return animation == null ? "<empty>" : animation.name; }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        public event TrackEntryDelegate Start, Complete;
        public event TrackEntryEventDelegate Event;
        public float TimeScale = 1f;

        internal Spine.Unity.SkeletonDataAsset data;
        internal TrackEntry current;

        /// <summary>
        /// The track index is ignored, so only one track plays, and an unknown name gets
        /// DefaultDuration; the real runtime has several tracks and throws for an animation the
        /// skeleton lacks.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { animation = new Animation { name = animationName }, Loop = loop, duration = data != null ? data.Duration(animationName) : Spine.Unity.SkeletonDataAsset.DefaultDuration };
            current = entry;
            Start?.Invoke(entry);
            return entry;
        }

        /// <summary>
        /// The mix duration is ignored and the track empties at once, where the real runtime fades
        /// the current animation out over mixDuration.
        /// </summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            current = null;
            return new TrackEntry();
        }

        public TrackEntry GetCurrent(int trackIndex) { return current; }

        // Advances the track, firing the events keyed in the data and Complete at each end of the animation.
        internal void Update(float delta)
        {
            var e = current;
            if (e == null || e.finished || delta <= 0f) return;
            float d = e.duration;
            float prev = e.time;
            e.time += delta * TimeScale * e.TimeScale;
            while (true)
            {
                float cycleStart = e.Loop ? (float)Math.Floor(prev / d) * d : 0f;
                float cycleEnd = cycleStart + d;
                float stepEnd = Math.Min(e.time, cycleEnd);
                if (data != null)
                    foreach (var key in data.Events(e.animation.name))
                    {
                        if (prev < cycleStart + key.Key && cycleStart + key.Key <= stepEnd)
                        {
                            Event?.Invoke(e, new Spine.Event { Data = new EventData { name = key.Value } });
                            if (current != e) return;
                        }
                    }
                if (stepEnd >= cycleEnd)
                {
                    if (!e.Loop) e.finished = true;
                    Complete?.Invoke(e);
                    if (current != e || !e.Loop) return;
                }
                if (stepEnd >= e.time) return;
                prev = stepEnd;
            }
        }
    }
}

namespace Spine.Unity
{
    // Placeholder for the skeleton's data (missing art): each animation's duration and event keys.
    public class SkeletonDataAsset
    {
        public const float DefaultDuration = 0.5f;
        public readonly Dictionary<string, float> durations = new Dictionary<string, float>();
        public readonly Dictionary<string, List<KeyValuePair<float, string>>> events = new Dictionary<string, List<KeyValuePair<float, string>>>();

        public float Duration(string animationName)
        {
            return durations.TryGetValue(animationName, out float d) ? d : DefaultDuration;
        }

        public IEnumerable<KeyValuePair<float, string>> Events(string animationName)
        {
            return events.TryGetValue(animationName, out var list) ? list : new List<KeyValuePair<float, string>>();
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;
        public bool loop;
        readonly AnimationState _state = new AnimationState();

        public AnimationState state { get { _state.data = skeletonDataAsset; return _state; } }

        public void Initialize(bool overwrite) { _state.data = skeletonDataAsset; }

        string _animationName;

        // As spine-unity: the setter plays only a name other than the one it last set.
        public string AnimationName
        {
            get { return _state.current?.animation?.name; }
            set { if (_animationName == value) return; _animationName = value; state.SetAnimation(0, value, loop); }
        }

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }
}
