/*
 * Turns the actor to face its movement velocity by converting the velocity into a 2D look rotation
 * and handing that rotation's Z angle to the movement component. OnEnter applies it once and
 * finishes, unless EveryFrame keeps OnUpdate applying it each frame.
 */
using EvroVel.Tool;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickRotateAlongVelocity : FsmStateAction
    {
        public bool EveryFrame;
        
        private ActorComponentMovement _acMovement;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acMovement = Owner.GetComponent<ActorComponentBrain>().AcMovement;
            }
        }

        public override void OnEnter()
        {
            Execute();
            if (!EveryFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            Execute();
        }

        void Execute()
        {
            var quat = Utility.XLookRotation2D(_acMovement.Velocity);
            _acMovement.SetRotationManually(quat.eulerAngles.z);
        }
    }
}
