/*
 * Marked obsolete. On its first update it turns Angle, in degrees, into a unit vector (90 gives
 * about (0,1)), stores it in StoreVec and finishes.
 */
using System;
using EvroVel.Tool;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    [Obsolete]
    public class ActionAngleToVector2 : FsmStateAction
    {
        public FsmFloat Angle;
        public FsmVector2 StoreVec;

        public override void OnUpdate()
        {
            StoreVec.Value = new Vector2(
                Mathf.Cos(Angle.Value * Mathf.Deg2Rad),
                Mathf.Sin(Angle.Value * Mathf.Deg2Rad));
            Finish();
        }
    }
}
