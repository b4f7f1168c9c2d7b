/*
 * Clamps the length of the owner's movement velocity into a range and keeps its direction. It runs
 * once on entry, or on every update when EveryFrame is set. The movement component is cached in
 * Awake only while playing, so DoClamp depends on Awake having run in play mode.
 */
using HutongGames.PlayMaker;
using UnityEngine;
namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoClampVelocity : FsmStateAction
    {
        public FsmFloat MaxSpeed;
        public FsmFloat MinSpeed;

        public FsmBool EveryFrame;

        private ALRARO.VeldaRia.ActorComponentMovement _acMovement;
        
        private float _maxSpeed;
        private float _minSpeed;
        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acMovement = Owner.GetComponent<ALRARO.VeldaRia.ActorComponentMovement>();
            }
        }

        public override void OnEnter()
        {
            DoClamp();
            if (!EveryFrame.Value)
            {
                Finish();
            }
        }
        
        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                DoClamp();
            }
        }

        private void DoClamp()
        {
            // Unset limits fall back to 0 and 100. For example, a velocity of (3,4) has length 5,
            // and with a max of 2 it becomes (1.2,1.6).
            _maxSpeed = MaxSpeed.IsNone? 100 : MaxSpeed.Value;
            _minSpeed = MinSpeed.IsNone? 0 : MinSpeed.Value;
            
            var speed = _acMovement.Velocity.magnitude;

            speed = Mathf.Clamp(speed, _minSpeed, _maxSpeed);
            
            // A zero velocity normalizes to zero, so it stays zero even when the minimum is above
            // zero.
            _acMovement.SetVelocity(speed * _acMovement.Velocity.normalized);
        }
    }
}
