/*
 * Plays one animation clip at a time on MainAnimator through a PlayableGraph built by
 * AnimationPlayableUtilities.PlayClip. Each new clip destroys the previous graph before building
 * another. Update keeps the clip's speed equal to the WbtAnimator's current time scale, and the
 * graph is destroyed along with the component.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace ALRARO.VeldaRia
{
    public class ActorComponentWeaponAnimator : MonoBehaviour
    {
        public Animator MainAnimator;
        private WbtAnimator _wbtAnimator;
        private PlayableGraph _playableGraph;
        private AnimationClipPlayable _currentPlaying;

        private void Awake()
        {
            _wbtAnimator = MainAnimator.GetComponent<WbtAnimator>();
        }

        private void Update()
        {
            // The default playable is invalid until the first clip plays, and destroying the graph
            // invalidates it.
            if (_currentPlaying.IsValid())
            {
                _currentPlaying.SetSpeed(_wbtAnimator.CurrentTimeScale);
            }
        }

        private void OnDestroy()
        {
            ClearAnimationClip();
        }

        public void PlayAnimationClip(AnimationClip clip)
        {
            // Destroying the graph also destroys its playables, so the check below finds the old
            // playable already invalid.
            if (_playableGraph.IsValid())
            {
                _playableGraph.Destroy();
            }

            if (_currentPlaying.IsValid())
            {
                _currentPlaying.Destroy();
            }

            _currentPlaying = AnimationPlayableUtilities.PlayClip(MainAnimator, clip, out _playableGraph);
        }

        private void ClearAnimationClip()
        {
            if (_playableGraph.IsValid())
            {
                _playableGraph.Destroy();
            }
        }
    }
}
