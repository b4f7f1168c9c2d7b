using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The picks the lobby and the runs drop: the bing flag (id 1, a combo's reward and a node's clear), worth one bing,
    /// the big bing (id 0) worth five, and the tutorial's ammo.
    /// </summary>
    public static partial class Data
    {
        static void RegisterPicks()
        {
            // The bing flag and the big bing (a strange adventure's drop) add their bing when picked up
            // and report the pickup to analytics.
            foreach (var (id, amount) in new[] { (StaticDataPkPick.Bing, 1), (StaticDataPkPick.BigBing, 5) })
            {
                string key = KeyOf(typeof(StaticDataPkPick), id);
                var bing = Asset<StaticDataPick>("StaticDataPick", key);
                bing.Id = id;
                bing.PickKey = key;
                bing.Type = global::PickType.Drop;
                bing.TitleKey = "pick_" + key;
                bing.SfxOnConsume = new AK.Wwise.Event();
                var logic = Prefabs.Blank("PickLogic_" + key);
                var add = logic.AddComponent<RlAddMoney>();
                add.Money = Resources.Load<StaticDataMoney>("StaticDataMoney/StaticDataMoney_Bing");
                add.Amount = amount;
                logic.AddComponent<RlBingAnalytics>();
                bing.RuntimeLogic = logic;
            }

            // The lobby tutorial's reward, dropped from the sky once all its steps are done.
            var ammo = Asset<StaticDataPick>("StaticDataPick", "Ammo");
            ammo.Id = StaticDataPkPick.Ammo;
            ammo.PickKey = "Ammo";
            ammo.Type = global::PickType.Drop;
            ammo.TitleKey = "pick_Ammo";
            ammo.SfxOnConsume = new AK.Wwise.Event();
            ammo.RuntimeLogic = Prefabs.Blank("PickLogic_Ammo");
            RegisterPickDrops();
        }
    }
}
