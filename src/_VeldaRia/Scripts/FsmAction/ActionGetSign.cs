/*
 * Classifies a float as positive, negative or zero, storing -1, 0 or 1 and whether it is strictly
 * positive. When EveryFrame is false this is done once on entry and the action finishes; when it
 * is true, only OnUpdate computes it.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    [System.Obsolete]
    public class ActionGetSign : FsmStateAction
    {
        public FsmFloat StoreSign;
        public FsmFloat Val;
        public FsmBool IsPositive;
        public FsmBool EveryFrame;

        public override void OnEnter()
        {
            if (!EveryFrame.Value)
            {
                GetSign();
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                GetSign();
            }
        }

        private void GetSign()
        {
            // Zero is handled on its own so it stores a sign of 0 and counts as not positive; for
            // example -2.5 stores -1 and false.
            if (Val.Value == 0)
            {
                if (!StoreSign.IsNone)
                {
                    StoreSign.Value = 0;
                }

                if (!IsPositive.IsNone)
                {
                    IsPositive.Value = false;
                }

                return;
            }

            if (!StoreSign.IsNone)
            {
                StoreSign.Value = Val.Value > 0 ? 1 : -1;
            }

            if (!IsPositive.IsNone)
            {
                IsPositive.Value = Val.Value > 0;
            }
        }
    }
}
