// Stand-in for Spine and Spine.Unity (Esoteric Software runtime): animation state per track is kept, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public readonly string Name;
        public Animation(string name) { Name = name; }
    }

    public class TrackEntry
    {
        public int TrackIndex;
        public Animation Animation;
        public bool Loop;
    }

    public class AnimationState
    {
        internal readonly object owner;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        internal AnimationState(object owner) { this.owner = owner; }

        /// <summary>
        /// Any name is accepted here; Spine looks the name up in the skeleton data and throws an
        /// ArgumentException when no animation has it.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTracks() { tracks.Clear(); }
    }
}

namespace Spine.Unity
{
    // the state belongs to one component: a copy made by Instantiate gets its own, as Spine rebuilds it
    public class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1f;
        Spine.AnimationState animationState;

        public Spine.AnimationState state
        {
            get
            {
                if (animationState == null || animationState.owner != this) animationState = new Spine.AnimationState(this);
                return animationState;
            }
        }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        Spine.AnimationState animationState;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (animationState == null || animationState.owner != this) animationState = new Spine.AnimationState(this);
                return animationState;
            }
        }
    }
}
