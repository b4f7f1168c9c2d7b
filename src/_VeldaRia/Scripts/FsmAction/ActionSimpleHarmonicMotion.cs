/*
 * Each update writes a pendulum offset to StorePosition. The swing angle in degrees is
 * Amplitude·sin(2π·Frequency·t + Phase), and the point lies Length away below the origin.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSimpleHarmonicMotion : FsmStateAction
    {
        public FsmVector2 StorePosition;

        public FsmFloat Length;

        public FsmFloat Amplitude;

        public FsmFloat Frequency;

        public FsmFloat Phase;
        private float _tickTime;

        public override void OnEnter()
        {
            // The clock restarts on every entry, and the action never finishes by itself.
            _tickTime = 0;
        }


        public override void OnUpdate()
        {
            _tickTime += WbtTree.GeneralDeltaTime;
            float a = Amplitude.Value * Mathf.Sin(
                2f * Mathf.PI * Frequency.Value * _tickTime + Phase.Value * Mathf.Deg2Rad);
             // Example: angle 0 gives (0, -Length), and angle 90 gives (-Length, 0).
             StorePosition.Value = - new Vector2(
                Length.Value * Mathf.Sin(a * Mathf.Deg2Rad)
                , Length.Value * Mathf.Cos(a * Mathf.Deg2Rad));
        }
    }
}
