/*
 * Compares the HuangBi money amount with the stored maximum whenever OnStageSekiroStart is raised.
 */
using UnityEngine;

[System.Serializable]
public class StatisticRuntimeMaxStageCoin : StatisticRuntime
{
    public override void Init()
    {
        EventChannelBus.Instance.EventChannelLib.OnStageSekiroStart.AddListener(HandleSekiroStart);
    }

    public override void Dispose()
    {
        EventChannelBus.Instance.EventChannelLib.OnStageSekiroStart.RemoveListener(HandleSekiroStart);
    }

    private void HandleSekiroStart(EventChannelSO obj)
    {
        var currentMax = GetMaxStageCoin();
        var currentMoney = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi);
        // The stored value is raised by emitting one event per unit of difference. For example, a
        // stored 7 and money of 10 gives three events. A zero or negative difference emits
        // nothing, so a lower balance leaves the stored value untouched.
        var diff = currentMoney - currentMax;
        for (var i = 0; i < diff; i++)
            StatisticManager.Instance.Event(GetSchema());
    }

    public int GetMaxStageCoin() => StatisticManager.Instance.GetValue(GetSchema());

    private string GetSchema() => "maxstagecoin";
}
