/*
 * Turns all hit boxes of the owner's hit component on or off according to Enable, then finishes.
 * The type is marked obsolete.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    [System.Obsolete]
    public class ActionDoEnableHitBox : FsmStateAction
    {
        public FsmBool Enable;
        
        private ActorComponentHit _acHit;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acHit = Owner.GetComponent<ActorComponentHit>();
            }
        }

        public override void OnEnter()
        {
            // If the component is absent, the state still finishes without changing anything.
            if (_acHit)
            {
                _acHit.EnableAllBoxes(Enable.Value);
            }
            Finish();
        }
    }
}
