/*
 * On each HLB buy event, adds the pulled Percentage value as is to current HP and sets target
 * recovery HP to the same total; 80 plus 20 gives 100. The listener is attached in Start and
 * detached in OnDestroy.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlLovePrint : MonoBehaviour
{
    public FlowInput2<int> Percentage;

    private void Start()
    {
        EventChannelBus.Lib.OnHlbBuy.AddListener(OnHlbBuy);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnHlbBuy.RemoveListener(OnHlbBuy);
    }

    private void OnHlbBuy(EventChannelSO obj)
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        int dvalue = Percentage.Pull();
        int newHp = hlb.AcHp.CurrentHp + dvalue;
        hlb.SetCurrentHp(newHp);
        hlb.SetTargetRecoveryHp(newHp);
    }
}
