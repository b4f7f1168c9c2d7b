/*
 * Counts gains of selected money kinds. Init builds a set from the inspector list and subscribes
 * to money changes. Each change adds one statistic event per unit gained. Dispose unsubscribes.
 */
using System.Collections.Generic;
using ALRARO.VeldaRia;

[System.Serializable]
public class StatisticRuntimeAcquireMoney : StatisticRuntime
{
    public StaticDataMoney[] MoneyToBeStatistic;

    private HashSet<StaticDataMoney> _money;

    public override void Init()
    {
        // Duplicate entries in the inspector list collapse to one.
        _money = new HashSet<StaticDataMoney>(MoneyToBeStatistic);
        MoneySystem.Instance.OnMoneyChanged += HandleMoneyChanged;
    }

    public override void Dispose()
    {
        MoneySystem.Instance.OnMoneyChanged -= HandleMoneyChanged;
    }

    private void HandleMoneyChanged(StaticDataMoney money, int before, int after)
    {
        if (!_money.Contains(money))
        {
            return;
        }

        // One event per unit gained. Going from 5 to 8 records 3, while a loss or no change gives
        // a count of zero or less and records nothing.
        int count = after - before;
        for (int i = 0; i < count; i++)
        {
            StatisticManager.Instance.Event(GetSchema(money));
        }
    }

    public static string GetSchema(StaticDataMoney money) => "acquiremoney_" + money.MoneyKey;
}
