/*
 * Tilts the actor's model about Z according to movement speed. Each frame VelMag is passed to
 * Utility.Remap together with the speed bounds SpeedL..SpeedR and the angle bounds AngleL..AngleR.
 * The result is optionally clamped and applied as the model's local Z angle.
 */
using EvroVel.Tool;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickSetModelAngleZBySpeed : FsmStateAction
    {
        public bool Clamp;
        public FsmFloat SpeedL = (FsmFloat)0.0f;
        public FsmFloat SpeedR = (FsmFloat)10.0f;
        public FsmFloat AngleL = (FsmFloat)0f;
        public FsmFloat AngleR = (FsmFloat)(-20.0f);
        
        private ActorComponentBase _acBase;
        private ActorComponentMovement _acMovement;

        public override void Reset()
        {
            // Reset replaces the initializer values with new constant floats that are not bound to
            // FSM variables.
            SpeedL = new FsmFloat() { UseVariable = false };
            SpeedR = new FsmFloat() { UseVariable = false };
            AngleL = new FsmFloat() { UseVariable = false };
            AngleR = new FsmFloat() { UseVariable = false };
        }

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acBase = brain.AcBase;
                _acMovement = brain.AcMovement;
            }
        }

        public override void OnUpdate()
        {
            float angleZ = Utility.Remap(_acMovement.VelMag, SpeedL.Value, SpeedR.Value, AngleL.Value, AngleR.Value);
            if (Clamp)
            {
                // Bounds are ordered with Min/Max because AngleR may be below AngleL; the defaults
                // 0 and -20 clamp to [-20, 0].
                angleZ = Mathf.Clamp(angleZ, Mathf.Min(AngleL.Value, AngleR.Value), Mathf.Max(AngleL.Value, AngleR.Value));
            }
            _acBase.SetModelLocalAngleZ(angleZ);
        }
    }
}
