using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>The HUD's money counters (MoneyWidget): the run's coins, the account's bing and its tokens.</summary>
        static void BuildMoneyWidgets(Transform canvas)
        {
            foreach (var (name, id) in new[] { ("HuangBiCounter", StaticDataPkMoney.HuangBi), ("BingCounterHud", StaticDataPkMoney.Bing), ("TokenCounter", StaticDataPkMoney.Token) })
            {
                Build.Text(name, canvas).gameObject.AddComponent<MoneyWidget>().Money = DataStoreMoneyAsset(id);
            }
        }
    }
}
