/*
 * Forces the brain's enemy component to run its die logic on state entry, then finishes. The
 * component is cached in Awake during play.
 */
using HutongGames.PlayMaker;


namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoRunDieLogic : FsmStateAction
    {
        private ActorComponentEnemy _acEnemy;
        public override void Awake()
        {
            if (UnityEngine.Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acEnemy = brain.AcEnemy;
            }
        }

        public override void OnEnter()
        {
            _acEnemy.ForceRunDieLogic();
            Finish();
        }
    }
}
