/*
 * On entry, sets the named float parameter on the owner's classic-animation Animator to SetVal. It
 * finishes at once unless EveryFrame is on; in that case it writes the value again each update, so
 * a changing SetVal is followed.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoAnimatorSetFloat : FsmStateAction
    {
        public FsmString Name;
        public FsmFloat SetVal;
        public FsmBool EveryFrame;

        private ActorComponentClassicAnimation _acAnimation;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                ActorComponentBrain acBrain = Owner.GetComponent<ActorComponentBrain>();
                _acAnimation = acBrain.AcClassicAnimation;
            }
        }

        public override void OnEnter()
        {
            _acAnimation.Animator.SetFloat(Name.Value, SetVal.Value);
            if (!EveryFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                _acAnimation.Animator.SetFloat(Name.Value, SetVal.Value);
            }
        }
    }
}
