/*
 * Copies the current stage bounds' min and max coordinates from the BattleLogic singleton into
 * whichever of the four variables are bound, then finishes.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetBound : FsmStateAction
    {
        public FsmFloat StoreBoundMinX;
        public FsmFloat StoreBoundMinY;
        public FsmFloat StoreBoundMaxX;
        public FsmFloat StoreBoundMaxY;

        public override void OnEnter()
        {
            // Outputs left as None are skipped, so any subset of the four can be used; each bound
            // is read from the singleton again per output.
            if (!StoreBoundMaxX.IsNone)
            {
                StoreBoundMaxX.Value = BattleLogic.Instance.CurrentStageBound.max.x;
            }
            if (!StoreBoundMaxY.IsNone)
            {
                StoreBoundMaxY.Value = BattleLogic.Instance.CurrentStageBound.max.y;
            }
            if (!StoreBoundMinX.IsNone)
            {
                StoreBoundMinX.Value = BattleLogic.Instance.CurrentStageBound.min.x;
            }
            if (!StoreBoundMinY.IsNone)
            {
                StoreBoundMinY.Value = BattleLogic.Instance.CurrentStageBound.min.y;
            }
            Finish();
        }
    }
}
