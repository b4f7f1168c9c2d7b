// Stand-in for UnityEngine.Playables and UnityEngine.Animations' clip playables (Unity engine): a clip played on an animator through a graph that can be checked and destroyed.
namespace UnityEngine.Playables
{
    // Shared by a graph and its clip playable: both stop being valid when either is destroyed.
    internal sealed class PlayableCore
    {
        public bool valid = true;
        public double speed = 1.0;
    }

    public struct PlayableGraph
    {
        internal PlayableCore core;

        public bool IsValid() => core != null && core.valid;

        public void Destroy()
        {
            if (core != null)
            {
                core.valid = false;
            }
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}

namespace UnityEngine.Animations
{
    using UnityEngine.Playables;

    public struct AnimationClipPlayable
    {
        internal PlayableCore core;
        internal AnimationClip clip;

        public bool IsValid() => core != null && core.valid;

        public void Destroy()
        {
            if (core != null)
            {
                core.valid = false;
            }
        }

        public AnimationClip GetAnimationClip() => clip;

        public void SetSpeed(double value)
        {
            if (IsValid())
            {
                core.speed = value;
            }
        }

        public double GetSpeed() => IsValid() ? core.speed : 0.0;
    }

    public static class AnimationPlayableUtilities
    {
        // The clip becomes the animator's layer-0 state; its time runs at the playable's speed.
        public static AnimationClipPlayable PlayClip(Animator animator, AnimationClip clip, out PlayableGraph graph)
        {
            var core = new PlayableCore();
            graph = new PlayableGraph { core = core };
            if (animator != null)
            {
                animator.PlayClip(clip, core);
            }
            return new AnimationClipPlayable { core = core, clip = clip };
        }
    }
}
