/*
 * Sends IsTrue while the battle is in its fighting state and IsFalse otherwise. It checks once on
 * entry and finishes, or checks again every update when EveryFrame is set.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionCheckBattleState : FsmStateAction
    {
        public FsmEvent IsTrue;
        public FsmEvent IsFalse;
        public bool EveryFrame;

        public override void OnEnter()
        {
            EventLogic();
            if (!EveryFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame)
            {
                EventLogic();
            }
        }

        private void EventLogic()
        {
            Fsm.Event(BattleLogic.Instance.IsCombatStateFighting()
                ? IsTrue
                : IsFalse);
        }
    }
}
