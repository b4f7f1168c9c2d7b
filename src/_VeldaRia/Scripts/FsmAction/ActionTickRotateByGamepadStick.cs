/*
 * Turns the actor toward the gamepad left stick at a capped speed in actor-local time, and can
 * report when the rotation has caught up with the stick. Awake gathers the base, movement and
 * gamepad components from the brain; OnUpdate reads the stick, steps the rotation and tests
 * alignment.
 */
using EvroVel.Tool;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickRotateByGamepadStick : FsmStateAction
    {
        public FsmFloat RotateSpeed = new FsmFloat((float)50);

        [ActionSection("Event")]
        public FsmEvent OnAligned;

        [HideIf("HideAlignWhen")]
        public FsmEventTarget Target;

        [HideIf("HideAlignWhen")]
        public float AlignAngleTolerance = 0.1f;

        private ActorComponentBase _acBase;
        private ActorComponentMovement _acMovement;
        private ActorComponentGamepad _acGamepad;

        /// <summary>
        /// Editor visibility check named by the HideIf attributes: Target and AlignAngleTolerance
        /// are shown only once OnAligned is set.
        /// </summary>
        public bool HideAlignWhen()
        {
            return FsmEvent.IsNullOrEmpty(OnAligned);
        }

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acBase = brain.AcBase;
                _acMovement = brain.AcMovement;
                _acGamepad = brain.AcGamepad;
            }
        }

        public override void OnUpdate()
        {
            var dir = _acGamepad.LeftStick;
            if (_acGamepad.LeftStick != Vector2.zero)
            {
                var dirAng = dir.Vec2ToAngle();
                // The step is capped at RotateSpeed degrees per second of local time, e.g. 50 with
                // a 0.02 step moves at most 1 degree.
                var newAng = Mathf.MoveTowardsAngle(_acMovement.Rotation, dirAng, RotateSpeed.Value * _acBase.LocalDeltaTime);
                _acMovement.SetRotationManually(newAng);
                if (!FsmEvent.IsNullOrEmpty(OnAligned))
                {
                    // Fires on every frame the gap stays within tolerance while the stick is held.
                    if (Mathf.Abs(dirAng - newAng) <= AlignAngleTolerance)
                    {
                        Fsm.Event(Target, OnAligned);
                    }
                }
            }
        }
    }
}
