/*
 * Produces a smooth, endlessly oscillating value between Min and Max by mapping the cosine of
 * elapsed time, shifted by a phase drawn once per action in Awake. It never calls Finish, so it
 * rewrites StoreValue on entry and on every update while the state is active.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetRandomCos : FsmStateAction
    {
        public FsmFloat StoreValue;

        public FsmFloat Min;

        public FsmFloat Max;

        public FsmFloat Freq;

        private float _phaseOffset;

        public override void Awake()
        {
            // The random phase in 0..2π means two copies with the same Freq do not peak at the
            // same moment.
            _phaseOffset = Random.value * 2 * Mathf.PI;
        }

        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            GetValue();
        }

        public override void OnUpdate()
        {
            GetValue();
        }

        private void GetValue()
        {
            var cosV = Mathf.Cos(_phaseOffset + Freq.Value * WbtTree.GeneralTimeSinceLoad);

            // The cosine's -1..1 range is mapped onto Min..Max: a cosine of 1 gives Max, -1 gives
            // Min and 0 gives the midpoint.
            StoreValue.Value = EvroVel.Tool.Utility.Remap(cosV, -1f, 1f, Min.Value, Max.Value);
        }
    }
}
