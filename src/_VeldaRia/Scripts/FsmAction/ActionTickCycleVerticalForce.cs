/*
 * Each update adds a vertical acceleration to the owner's velocity. It combines a sine wave with
 * period PeriodY seconds and a pull-back term that grows with the cube of the distance below
 * Height, scaled by Amplify and the actor's local delta time.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    [System.Serializable]
    public class ActionTickCycleVerticalForce : FsmStateAction
    {
        public FsmFloat Amplify;

        public FsmFloat PeriodY;

        public FsmFloat PullBackForce = 1f;

        public FsmFloat PullBackWidth = 3f;

        public FsmFloat Height = 10f;


        private ALRARO.VeldaRia.ActorComponentMovement _acMovement;
        private ActorComponentBase _acBase;
        private float _timer;
        private float _pullBack;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                ActorComponentBrain c = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = c.AcMovement;
                _acBase = c.AcBase;
            }

            // _timer is reset only in Awake, so the wave phase carries over between entries of the
            // state.
            _timer = 0f;
        }

        public override void OnUpdate()
        {
            _pullBack = 0f;
            if (!PullBackForce.IsNone)
            {
                float heightScale = 0f;
                if (!Height.IsNone)
                {
                    heightScale = (Height.Value - _acMovement.Position.y) / PullBackWidth.Value;
                    // Example: Height 10, y 7 and PullBackWidth 3 give 1, cubed 1. With y 4 it
                    // becomes 8, which the clamp below limits to 2 when PullBackForce is 1.
                    heightScale *= heightScale * heightScale;
                }

                _pullBack = PullBackForce.Value * heightScale;
                _pullBack = Mathf.Clamp(_pullBack, -2f, 2f);
            }

            float x = Amplify.Value *
                      (_pullBack + Mathf.Sin(2f * (1f / PeriodY.Value) * 3.1415927f * _timer)) *
                      _acBase.LocalDeltaTime;
            _acMovement.SetVelocityY(_acMovement.Velocity.y + x);

            _timer += _acBase.LocalDeltaTime;
        }
    }
}
