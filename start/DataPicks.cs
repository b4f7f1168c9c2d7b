using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The picks the lobby drops: the bing flag (id 1, a combo's reward), worth one bing. Bing, huang
    /// bi and tokens are kept in the save.
    /// </summary>
    public static partial class Data
    {
        static void RegisterPicks()
        {
            StaticDataMoney Money(string key) => Resources.Load<StaticDataMoney>("StaticDataMoney/StaticDataMoney_" + key);
            foreach (var key in new[] { "Bing", "HuangBi", "Token" })
            {
                Money(key).Persistent = true;
            }

            var bing = Asset<StaticDataPick>("StaticDataPick", "Bing");
            bing.Id = StaticDataPkPick.Bing;
            bing.PickKey = "Bing";
            bing.Type = global::PickType.Drop;
            bing.TitleKey = "pick_Bing";
            bing.SfxOnConsume = new AK.Wwise.Event();
            var logic = Prefabs.Blank("PickLogic_Bing");
            var add = logic.AddComponent<RlAddMoney>();
            add.Money = Money("Bing");
            bing.RuntimeLogic = logic;
        }
    }
}
