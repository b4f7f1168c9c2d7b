/*
 * Rotates a Vector2 variable in place by RotateValue degrees about Z, once on entry or, with
 * EveryFrame, on each update.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    [System.Obsolete]
    public class ActionVector2Rotate : FsmStateAction
    {
        public bool EveryFrame;

        public FsmVector2 VectorVariable;

        public FsmFloat RotateValue;

        public override void OnEnter()
        {
            // With EveryFrame, entry does nothing, so the first rotation comes on the first update
            // and rotations then compound, e.g. 90 per frame.
            if (!EveryFrame)
            {
                RunLogic();
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame)
            {
                RunLogic();
            }
        }

        void RunLogic()
        {
            VectorVariable.Value = Quaternion.Euler(0, 0, RotateValue.Value) * VectorVariable.Value;
        }
    }
}
