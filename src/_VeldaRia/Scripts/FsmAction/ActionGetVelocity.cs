/*
 * Copies the owner's current movement velocity into FSM variables as a vector, as its two
 * components and as its magnitude. The values are read on entry, then either the action finishes
 * or they are refreshed on each update when EveryFrame is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetVelocity : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmVector2 StoreVelocity;
        [UIHint(UIHint.Variable)]
        public FsmFloat StoreVelocityX;
        [UIHint(UIHint.Variable)]
        public FsmFloat StoreVelocityY;
        /// <summary>
        /// 速度值
        /// </summary>
        [UIHint(UIHint.Variable)]
        public FsmFloat StoreSpeedMagnitude;
        public bool EveryFrame;

        private ActorComponentMovement _acMovement;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = brain.AcMovement;
            }
        }

        public override void OnEnter()
        {
            DoGetVelocity();

            if (!EveryFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame)
            {
                DoGetVelocity();
            }
        }
        
        private void DoGetVelocity()
        {
            // Velocity is read from the cached movement component on each call, so every frame
            // reflects that frame's movement.
            StoreVelocity.Value = _acMovement.Velocity;
            StoreVelocityX.Value = _acMovement.Velocity.x;
            StoreVelocityY.Value = _acMovement.Velocity.y;
            // The magnitude is the speed; a velocity of (3, 4) stores 5.
            StoreSpeedMagnitude.Value = _acMovement.Velocity.magnitude;
        }
    }
}
