/*
 * Writes the owner counter's current count to StoreCount. It reads once and finishes, or reads on
 * each update when EveryFrame is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using _VeldaRia.Scripts.Alraro;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetCount : FsmStateAction
    {
        public FsmInt StoreCount;
        public FsmBool EveryFrame;
        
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
            // With EveryFrame set, nothing is read on entry; the first value arrives on the first
            // update.
            if (!EveryFrame.Value)
            {
                DoGetCount();
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                DoGetCount();
            }
        }

        private void DoGetCount()
        {
            StoreCount.Value = _acCounter.GetCount();
        }
    }

}
