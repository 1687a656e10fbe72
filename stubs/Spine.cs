// Stand-in for the Spine runtime (Spine, Spine.Unity): skeleton components that only remember which animation each track plays.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        readonly Dictionary<int, string> tracks = new Dictionary<int, string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = animationName;
        }

        public void ClearTracks()
        {
            tracks.Clear();
        }

        // Host and tests: the animation now on that track, or null.
        public string GetCurrentName(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out string name) ? name : null;
        }
    }

    public class Skeleton
    {
        public void SetToSetupPose()
        {
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        readonly Spine.AnimationState animationState = new Spine.AnimationState();
        readonly Skeleton skeleton = new Skeleton();

        public Spine.AnimationState AnimationState
        {
            get { return animationState; }
        }

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        [NonSerialized]
        public Spine.AnimationState state = new Spine.AnimationState();
    }
}
