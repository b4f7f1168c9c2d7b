/*
 * Does the same job as the FsmBool movement-type action, but with a plain bool. On enter it writes
 * IsManuallyUpdatePosition onto the ActorComponentMovement found on the owner, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSetPositionUpdateType : FsmStateAction
    {
        public bool IsManuallyUpdatePosition;


        private ActorComponentMovement _acMovement;
        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acMovement = Owner.GetComponent<ActorComponentMovement>();
            }
        }


        public override void OnEnter()
        {
            _acMovement.IsManuallyUpdatePosition = IsManuallyUpdatePosition;
            Finish();
        }
    }
}
