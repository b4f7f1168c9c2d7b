/*
 * While the state is active, moves the owner's position directly, bypassing velocity. It moves at
 * a constant Speed in the left stick's direction, with manual position updating switched on for
 * the whole state.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickMoveByGamepadStickManuallyUpdate : FsmStateAction
    {
        public FsmFloat Speed = 10f;


        private ActorComponentBase _acBase;

        private ActorComponentMovement _acMovement;

        private ActorComponentGamepad _acGamepad;

        private bool _before;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var c = Owner.GetComponent<ActorComponentBrain>();
                _acBase = c.AcBase;
                _acMovement = c.AcMovement;
                _acGamepad = c.AcGamepad;
            }
        }

        public override void OnEnter()
        {
            // The previous mode is saved here and restored in OnExit, so leaving the state returns
            // the component to its earlier setting.
            _before = _acMovement.IsManuallyUpdatePosition;
            _acMovement.IsManuallyUpdatePosition = true;
        }

        public override void OnExit()
        {
            _acMovement.IsManuallyUpdatePosition = _before;
        }

        public override void OnUpdate()
        {
            // Any tilt gives full Speed, and a zero stick normalizes to zero so the owner stays
            // put.
            var targetVelocity = _acGamepad.LeftStick.normalized * Speed.Value;
            var pos = _acMovement.Position;
            var t = _acBase.LocalDeltaTime;
            _acMovement.SetPosition(pos + targetVelocity * t);
        }
    }
}
