using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The picks the lobby drops: the bing flag (id 1, a combo's reward), worth one bing.
    /// </summary>
    public static partial class Data
    {
        static void RegisterPicks()
        {
            var bing = Asset<StaticDataPick>("StaticDataPick", "Bing");
            bing.Id = StaticDataPkPick.Bing;
            bing.PickKey = "Bing";
            bing.Type = global::PickType.Drop;
            bing.TitleKey = "pick_Bing";
            bing.SfxOnConsume = new AK.Wwise.Event();
            var logic = Prefabs.Blank("PickLogic_Bing");
            var add = logic.AddComponent<RlAddMoney>();
            add.Money = Resources.Load<StaticDataMoney>("StaticDataMoney/StaticDataMoney_Bing");
            bing.RuntimeLogic = logic;
        }
    }
}
