/*
 * Each update, tests whether the HuangLaoBing center lies inside a box around the owner and sends
 * TrueEvent or FalseEvent to its own state machine. It never finishes by itself.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionCheckHlbNearby : FsmStateAction
    {
        public FsmEvent TrueEvent;
        public FsmEvent FalseEvent;

        public FsmVector2 CheckBoxOffset;
        public FsmFloat CheckBoxWidth;
        public FsmFloat CheckBoxHeight;

        private ALRARO.VeldaRia.ActorComponentMovement _acMovement;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                ActorComponentBrain acBrain = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = acBrain.AcMovement;
            }
        }

        public override void OnUpdate()
        {
            var hlbPos = ALRARO.VeldaRia.BattleLogic.Instance.HuangLaoBing.CenterPosition;
            // The box is centered at position plus offset and its bounds are strict, so a point on
            // an edge counts as outside. Position (0,0), offset (1,0), width 4 and height 2 give x
            // in (-1,3) and y in (-1,1).
            if (hlbPos.y > _acMovement.Position.y + CheckBoxOffset.Value.y - 0.5f * CheckBoxHeight.Value
                && hlbPos.y < _acMovement.Position.y + CheckBoxOffset.Value.y + 0.5f * CheckBoxHeight.Value
                && hlbPos.x > _acMovement.Position.x + CheckBoxOffset.Value.x - 0.5f * CheckBoxWidth.Value
                && hlbPos.x < _acMovement.Position.x + CheckBoxOffset.Value.x + 0.5f * CheckBoxWidth.Value)
            {
                Fsm.Event(FsmEventTarget.Self, TrueEvent);
            }
            else
            {
                Fsm.Event(FsmEventTarget.Self, FalseEvent);
            }
        }
    }
}
