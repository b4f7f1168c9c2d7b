/*
 * Spends CostNum from the owner's counter component with one call on state entry, then finishes at
 * once. The component is looked up in Awake only during play.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using _VeldaRia.Scripts.Alraro;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoCostCounter : FsmStateAction
    {
        public FsmInt CostNum;

        private ActorComponentCounter _acCounter;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acCounter = Owner.GetComponent<ActorComponentCounter>();
            }
        }

        public override void OnEnter()
        {
            _acCounter.Cost(CostNum.Value);
            Finish();
        }
    }
}
