/*
 * Clamps SetFloat into the Min..Max range and writes the result to StoreFloat. It runs once and
 * finishes, or runs on every update when EveryFrame is set. The type is marked obsolete.
 */
using HutongGames.PlayMaker;
using UnityEngine;
namespace _VeldaRia.Scripts.FsmAction
{
    [System.Obsolete]
    public class ActionDoFloatClamp : FsmStateAction
    {
        public FsmFloat StoreFloat;
        public FsmFloat SetFloat;
        public FsmFloat Min;
        public FsmFloat Max;
        public FsmBool EveryFrame;

        public override void OnEnter()
        {
            // With EveryFrame set, the first clamp waits for OnUpdate, so StoreFloat is unchanged
            // on the entry frame.
            if (!EveryFrame.Value)
            {
                DoClamp();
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
            StoreFloat.Value = Mathf.Clamp(SetFloat.Value, Min.Value, Max.Value);
        }
    }
}
