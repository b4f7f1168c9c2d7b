/*
 * On entry, sets the named bool parameter on the owner's classic-animation Animator to Value and
 * finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoAnimatorSetBool : FsmStateAction
    {
        public FsmString Name;
        public FsmBool Value;

        private ActorComponentClassicAnimation _acClassicAnimation;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                ActorComponentBrain acBrain = Owner.GetComponent<ActorComponentBrain>();
                // The Animator comes from the brain's cached animation component, looked up only
                // in play mode because Awake also runs while editing.
                _acClassicAnimation = acBrain.AcClassicAnimation;
            }
        }

        public override void OnEnter()
        {
            _acClassicAnimation.Animator.SetBool(Name.Value, Value.Value);
            Finish();
        }
    }
}
