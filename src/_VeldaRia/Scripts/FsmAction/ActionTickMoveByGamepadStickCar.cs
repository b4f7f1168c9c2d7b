/*
 * Drives the owner like a car on each update. Stick x turns the rotation at RotateSpeed degrees
 * per second, stick y adds or removes speed, and velocity is set along the heading.
 */
using EvroVel.Tool;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickMoveByGamepadStickCar : FsmStateAction
    {
        public FsmFloat TargetSpeed = 10f;

        public float SpeedUpAcc = 5f;

        public float SpeedDownAcc = 30f;

        public float RotateSpeed = 90f;


        private ActorComponentBase _acBase;

        private ActorComponentMovement _acMovement;

        private ActorComponentGamepad _acGamepad;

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


        public override void OnUpdate()
        {
            // The value is negated so that pushing right lowers the angle.
            var dRotDeg = -_acGamepad.LeftStick.x * RotateSpeed * _acBase.LocalDeltaTime;
            var oldRot = _acMovement.Rotation;
            _acMovement.SetRotationManually(oldRot + dRotDeg);
            var acc = _acGamepad.LeftStick.y;
            float targetV = 0f;
            // Only the sign of stick y matters. Forward adds SpeedUpAcc per second, backward
            // removes SpeedDownAcc, and neutral leaves the speed unchanged.
            if (acc > 0f)
            {
                targetV = SpeedUpAcc;
            }

            if (acc < 0f)
            {
                targetV = -SpeedDownAcc;
            }

            Vector2 v = _acMovement.Velocity;
            // Speed is clamped between 0 and TargetSpeed, so braking never reverses the car.
            var newScalar = Mathf.Clamp(v.magnitude + targetV * _acBase.LocalDeltaTime, 0f,
                TargetSpeed.Value);
            // The velocity uses the heading from before this frame's turn, so it lags the new
            // rotation by one update.
            v = Utility.AngleToVec2(oldRot) * newScalar;
            _acMovement.SetVelocity(v);
        }
    }
}
