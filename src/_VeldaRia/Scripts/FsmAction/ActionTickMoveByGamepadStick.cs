/*
 * Each update steers the owner's velocity toward the left stick's direction at TargetSpeed. Each
 * enabled axis changes by a limited acceleration, and the result is written back through
 * SetVelocity.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickMoveByGamepadStick : FsmStateAction
    {
        public bool EnableX = true;

        public bool EnableY = true;

        public FsmFloat TargetSpeed = 10f;

        public float SpeedUpAcc = 5f;

        public float SpeedDownAcc = 30f;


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
            // The stick is normalized, so any tilt aims for full speed and only the direction
            // matters.
            var targetVelocity = _acGamepad.LeftStick.normalized * TargetSpeed.Value;
            // A released stick brakes with SpeedDownAcc, which is larger by default. Any non-zero
            // input uses SpeedUpAcc, even when reversing.
            float acc = _acGamepad.LeftStick == Vector2.zero ? SpeedDownAcc : SpeedUpAcc;
            Vector2 velocity = _acMovement.Velocity;
            if (EnableX)
            {
                // Example: v.x 0, target 10, acc 5 and delta time 0.1 give 0.5.
                velocity.x = Mathf.MoveTowards(velocity.x, targetVelocity.x, acc * _acBase.LocalDeltaTime);
            }

            if (EnableY)
            {
                velocity.y = Mathf.MoveTowards(velocity.y, targetVelocity.y,
                    acc * _acBase.LocalDeltaTime);
            }
            _acMovement.SetVelocity(velocity);
        }
    }
}
