/*
 * Steers the actor toward the HuangLaoBing center by turning its velocity direction at a capped
 * rate while keeping its speed. Steering starts when creation finishes and uses a random turn rate
 * chosen per instance. It stops after Duration seconds of WbtTree time.
 */
using System;
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.Alraro
{
    public class ActorComponentTryMoveRotateToHlb : MonoBehaviour
    {
        [FormerlySerializedAs("RotateSpeed")] public float RotateSpeedBase;
        public float RotateSpeedDelta;
        public float Duration = 99f;

        private ActorComponentMovement _acMove;
        private ActorComponentBase _acBase;
        private ActorComponentCreatable _acCreatable;

        private float _startTime;
        private float _rotateSpeed;

        void Awake()
        {
            _acMove = GetComponent<ActorComponentMovement>();

            _acBase = GetComponent<ActorComponentBase>();

            _acCreatable = GetComponent<ActorComponentCreatable>();
            _acCreatable.OnCreateFinish += OnCreateFinish;
        }

        private void OnDestroy()
        {
            _acCreatable.OnCreateFinish -= OnCreateFinish;
        }

        private void OnCreateFinish(Vector2 dir, float speed)
        {
            _startTime = WbtTree.GeneralTimeSinceLoad;
            // Random.Range on floats includes both ends, so Base 90 with Delta 30 gives a rate
            // from 60 to 120 degrees per second.
            _rotateSpeed = RotateSpeedBase + UnityEngine.Random.Range(-RotateSpeedDelta, RotateSpeedDelta);
        }

        void Update()
        {
            if (WbtTree.GeneralTimeSinceLoad - _startTime > Duration)
            {
                return;
            }

            var distVec = (BattleLogic.Instance.HuangLaoBing.CenterPosition - _acMove.Position).normalized;
            var angle = Utility.Vec2ToAngle(distVec);

            var speedAngle = Utility.Vec2ToAngle(_acMove.Velocity);
            // Turns at most rate times local delta time each frame: heading 0, target 90, rate 180
            // and delta 0.1 move the heading to 18.
            var angleRes = Mathf.MoveTowardsAngle(speedAngle, angle, _rotateSpeed * _acBase.LocalDeltaTime);

            var res = new Vector2(Mathf.Cos(angleRes * Mathf.Deg2Rad), Mathf.Sin(angleRes * Mathf.Deg2Rad));
            // Only the direction changes; the current speed is applied to the new unit vector.
            _acMove.SetVelocity(_acMove.Velocity.magnitude * res);
        }
    }
}
