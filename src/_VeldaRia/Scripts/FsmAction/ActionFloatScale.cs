/*
 * Stores Scale times SetFloat into StoreFloat, optionally using the absolute value of SetFloat. It
 * runs once or every update. The type is marked obsolete.
 */
using HutongGames.PlayMaker;
using UnityEngine;
namespace _VeldaRia.Scripts.FsmAction
{
    [System.Obsolete]
    public class ActionFloatScale : FsmStateAction
    {
        public FsmFloat StoreFloat;
        public FsmFloat SetFloat;
        public FsmFloat Scale;
        public FsmBool Abs;
        public FsmBool EveryFrame;

        public override void OnEnter()
        {
            ScaleValue();
            if (!EveryFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                ScaleValue();
            }
        }

        private void ScaleValue()
        {
            // For example, SetFloat -3 with Scale 2 gives 6 when Abs is on and -6 when it is off.
            float f = Abs.Value ? Mathf.Abs(SetFloat.Value) : SetFloat.Value;
            StoreFloat.Value = Scale.Value * f;
        }
    }

}
