/*
 * Computes Scale * Value^Power * Vec, optionally rescales each axis, clamps the vector's length
 * between MinValue and MaxValue and stores it in StoreVector. It runs once on enter, or every
 * frame when EveryFrame is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionMathVec2Multiply : FsmStateAction
    {
        public FsmFloat Scale = 1;

        public FsmFloat Power = 1;

        [RequiredField]
        public FsmVector2 StoreVector;

        public FsmVector2 Vec;

        public FsmFloat ScaleX;

        public FsmFloat ScaleY;

        public FsmFloat Value;

        public FsmFloat MaxValue;

        public FsmFloat MinValue;

        public FsmBool EveryFrame;


        private float _maxValue;

        private float _minValue;

        public override void Reset()
        {
            // Variable-only defaults leave the per-axis scales as None, so DoMath skips them until
            // a variable is bound.
            ScaleX = new FsmFloat() { UseVariable = true };
            ScaleY = new FsmFloat() { UseVariable = true };
        }

        private void DoMath()
        {
            // An unset MaxValue becomes 999999 and an unset MinValue becomes 0.
            _maxValue = MaxValue.IsNone ? 999999f : MaxValue.Value;
            _minValue = MinValue.IsNone ? 0 : MinValue.Value;
            var value = Scale.Value * Mathf.Pow(Value.Value, Power.Value) * Vec.Value;

            if (!ScaleX.IsNone)
            {
                value.x *= ScaleX.Value;
            }

            if (!ScaleY.IsNone)
            {
                value.y *= ScaleY.Value;
            }
            
            // Only the length is clamped; direction is kept. Example: Scale 2, Value 3, Power 2,
            // Vec (1,0) gives (18,0), and MaxValue 10 stores (10,0). A zero vector stays zero
            // because its normalized form is zero.
            StoreVector.Value = Mathf.Clamp(value.magnitude, _minValue, _maxValue) * value.normalized; 
        }

        public override void OnEnter()
        {
            DoMath();

            if (!EveryFrame.Value)
            {
                Finish();
            }
        }


        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                DoMath();
            }
        }
    }
}
