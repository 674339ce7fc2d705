// Stands in for the Spine runtime (Spine, Spine.Unity): plays the skeleton data's animation timing and events on the frame loop; draws nothing.
// A SkeletonDataAsset is a Resources JSON file listing the skins and each animation's length in seconds and its events:
//   { "type": "SkeletonDataAsset", "skins": ["default", "goku"],
//     "animations": [ { "name": "idle_3_1", "duration": 1.0 },
//                     { "name": "Atk_Combo_0", "duration": 0.4, "events": [ { "name": "Hit", "time": 0.15 } ] } ] }
// SkeletonAnimation and SkeletonGraphic name it by its Resources path: { "type": "SkeletonAnimation", "skeletonDataAsset": "Spine/Fighter" }.
// As in Spine, an unknown skin or animation name throws ArgumentException.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    [Serializable]
    public class Animation
    {
        public string name;
        public float duration;
        public List<Event> events = new List<Event>();

        public string Name { get { return name; } }

        public float Duration { get { return duration; } }
    }

    [Serializable]
    public class Event
    {
        public string name;
        public float time;

        public EventData Data { get { return new EventData { Name = name }; } }

        public float Time { get { return time; } }
    }

    public class EventData
    {
        public string Name { get; internal set; }
    }

    public class Skin
    {
        public string Name { get; internal set; }
    }

    public class Skeleton
    {
        readonly Spine.Unity.SkeletonDataAsset data;

        public Skeleton(Spine.Unity.SkeletonDataAsset data)
        {
            this.data = data;
        }

        public Skin Skin { get; private set; }

        public void SetSkin(string skinName)
        {
            if (data == null || !data.skins.Contains(skinName))
                throw new ArgumentException("Skin not found: " + skinName, "skinName");
            Skin = new Skin { Name = skinName };
        }

        public void SetSlotsToSetupPose()
        {
        }
    }

    public class TrackEntry
    {
        // Public here; `animation` and `name` are internal in the Spine runtime.
        public Animation animation;
        internal float time, lastTime = -1f;
        internal bool completed;

        public Animation Animation { get { return animation; } }

        public bool Loop { get; internal set; }
    }

    // Track entries advance in Update; Event fires as the track time passes an event's time, Complete at the end of
    // each loop (once for an animation that does not loop, which then holds its last frame). Start and End fire at once
    // when SetAnimation replaces a track's entry.
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Start, End, Complete;

        public event TrackEntryEventDelegate Event;

        readonly Spine.Unity.SkeletonDataAsset data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(Spine.Unity.SkeletonDataAsset data)
        {
            this.data = data;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data == null ? null : data.animations.Find(a => a.name == animationName);
            if (animation == null)
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            TrackEntry old = tracks[trackIndex], entry = new TrackEntry { animation = animation, Loop = loop };
            tracks[trackIndex] = entry;
            if (old != null && End != null)
                End(old);
            if (Start != null && tracks[trackIndex] == entry)
                Start(entry);
            return entry;
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
                if (tracks[i] != null)
                    Advance(i, tracks[i], delta);
        }

        // Stops as soon as a handler replaces the entry.
        void Advance(int index, TrackEntry entry, float delta)
        {
            entry.time += delta;
            float duration = entry.animation.duration;
            if (!entry.Loop || duration <= 0f)
            {
                if (!Fire(index, entry, entry.lastTime, Math.Min(entry.time, duration)) || entry.completed || entry.time < duration)
                    return;
                entry.completed = true;
                if (Complete != null)
                    Complete(entry);
                return;
            }
            while (true)
            {
                float end = Math.Min(entry.time, duration);
                if (!Fire(index, entry, entry.lastTime, end) || entry.time < duration)
                    return;
                entry.time -= duration;
                entry.lastTime = -1f;
                if (Complete != null)
                    Complete(entry);
                if (tracks[index] != entry)
                    return;
            }
        }

        // Fires the events with from < time <= to; false when a handler replaced the entry.
        bool Fire(int index, TrackEntry entry, float from, float to)
        {
            entry.lastTime = to;
            foreach (Event e in entry.animation.events)
            {
                if (e.time <= from || e.time > to || Event == null)
                    continue;
                Event(entry, e);
                if (tracks[index] != entry)
                    return false;
            }
            return true;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public List<string> skins = new List<string>();
        public List<Animation> animations = new List<Animation>();
    }

    // Made from skeletonDataAsset on first use; Update advances the state by Time.deltaTime * timeScale.
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;
        Skeleton skeleton_;
        AnimationState state_;

        public Skeleton skeleton { get { Initialize(); return skeleton_; } }

        public Skeleton Skeleton { get { return skeleton; } }

        public AnimationState state { get { Initialize(); return state_; } }

        public AnimationState AnimationState { get { return state; } }

        public string AnimationName
        {
            get
            {
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.animation.name;
            }
        }

        void Initialize()
        {
            if (state_ != null)
                return;
            skeleton_ = new Skeleton(skeletonDataAsset);
            state_ = new AnimationState(skeletonDataAsset);
        }

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }

    // The UI version: the same playing, without the drawing.
    public class SkeletonGraphic : SkeletonAnimation
    {
    }
}

namespace Spine.Unity.AttachmentTools
{
    // Only so that the namespace the game imports exists.
    public static class AtlasUtilities
    {
    }
}
