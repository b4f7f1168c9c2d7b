using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The picks the lobby drops: the bing flag (id 1, a combo's reward), worth one bing, and the tutorial's ammo.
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

            // The lobby tutorial's reward, dropped from the sky once all its steps are done.
            var ammo = Asset<StaticDataPick>("StaticDataPick", "Ammo");
            ammo.Id = StaticDataPkPick.Ammo;
            ammo.PickKey = "Ammo";
            ammo.Type = global::PickType.Drop;
            ammo.TitleKey = "pick_Ammo";
            ammo.SfxOnConsume = new AK.Wwise.Event();
            ammo.RuntimeLogic = Prefabs.Blank("PickLogic_Ammo");
        }
    }
}
