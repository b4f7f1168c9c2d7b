/*
 * On entry, fires the named trigger on the owner's classic-animation Animator and finishes
 * straight away. The Animator is found through the brain in play mode.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoAnimatorSetTrigger : FsmStateAction
    {
        public FsmString Name;

        private ActorComponentClassicAnimation _acClassicAnimation;

        public override void Awake()
        {
            if (UnityEngine.Application.isPlaying)
            {
                ActorComponentBrain acBrain = Owner.GetComponent<ActorComponentBrain>();
                _acClassicAnimation = acBrain.AcClassicAnimation;
            }
        }

        public override void OnEnter()
        {
            _acClassicAnimation.Animator.SetTrigger(Name.Value);
            Finish();
        }
    }
}
