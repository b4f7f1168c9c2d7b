/*
 * Measures from the owner's movement position to HuangLaoBing's center and stores the
 * straight-line distance and the absolute horizontal gap in whichever FSM floats are bound. The
 * values are taken once on entry before the action finishes, or refreshed on every update when
 * EveryFrame is on.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetHlbDistance : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmFloat StoreDistance;

        [UIHint(UIHint.Variable)]
        public FsmFloat StoreHorizontalDistance;

        public bool EveryFrame;

        private ActorComponentMovement _acMovement;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = brain.AcMovement;
            }
        }

        public override void OnEnter()
        {
            DoGetDistance();

            if (!EveryFrame)
            {
                Finish();
            }
        }

        private void DoGetDistance()
        {
            // The offset points toward the center; for example (3, -4) stores 5 as the distance
            // and 3 as the horizontal distance, because the sign of x is dropped.
            var dis = BattleLogic.Instance.HuangLaoBing.CenterPosition - _acMovement.Position;

            if (!StoreDistance.IsNone)
            {
                StoreDistance.Value = dis.magnitude;
            }

            if (!StoreHorizontalDistance.IsNone)
            {
                StoreHorizontalDistance.Value = Mathf.Abs(dis.x);
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame)
            {
                DoGetDistance();
            }
        }
    }
}
