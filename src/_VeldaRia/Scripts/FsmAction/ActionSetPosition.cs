/*
 * Teleports the owner. It builds a target from Position, overriding x or y with PosX or PosY when
 * they are bound. It then places the movement component there with zero velocity and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSetPosition : FsmStateAction
    {
        public FsmVector2 Position;

        public FsmFloat PosX;

        public FsmFloat PosY;


        private ActorComponentMovement _acMovement;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var c = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = c.AcMovement;
            }
        }


        public override void OnEnter()
        {
            SetPosition();
            Finish();
        }


        public override void Reset()
        {
            // Variable-only defaults leave PosX and PosY as None until bound, so by default
            // Position alone decides the target.
            PosX = new FsmFloat() { UseVariable = true };
            PosY = new FsmFloat() { UseVariable = true };
        }

        private void SetPosition()
        {
            var pos = Position.Value;

            if (!PosX.IsNone)
            {
                pos.x = PosX.Value;
            }

            if (!PosY.IsNone)
            {
                pos.y = PosY.Value;
            }

            // Manual position updating is switched on only for the SetPosition and SetVelocity
            // calls. The previous mode is then put back, so the component's update mode is
            // unchanged afterwards.
            var before = _acMovement.IsManuallyUpdatePosition;
            _acMovement.IsManuallyUpdatePosition = true;
            _acMovement.SetPosition(pos);
            _acMovement.SetVelocity(Vector2.zero);
            _acMovement.IsManuallyUpdatePosition = before;
        }
    }
}
