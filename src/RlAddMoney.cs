/*
 * Acts as a pick handler that only responds to consumption. It announces the pick, announces a
 * bing for Bing and BigBing picks, adds Amount to the Money balance and bounces HuangLaoBing once.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlAddMoney : MonoBehaviour, IPick
{
    public int Amount = 1;

    public StaticDataMoney Money;

    public void OnConsume(PickItem pickItem)
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        EventChannelBus.Lib.OnHlbGotPick.Trigger(pickItem.Pick);
        // Bing and BigBing picks fire the bing event in addition to the generic pick event, and
        // every other pick fires only the generic one.
        if (pickItem.Pick.Id is StaticDataPkPick.Bing or StaticDataPkPick.BigBing)
            EventChannelBus.Lib.OnHlbGotBing.Trigger();
        // The balance is read, added to and written back, so an Amount of 1 on a balance of 10
        // stores 11.
        var newAmount = MoneySystem.Instance.GetMoneyAmount(Money.Id) + Amount;
        MoneySystem.Instance.SetMoneyAmount(Money.Id, newAmount);
        hlb.HlbPresentation.AnimationBounceOnce(1f, 1f);
    }

    public void OnBreak(PickItem pickItem)
    {
    }

    public void OnCreate(PickItem pickItem)
    {
    }
}
