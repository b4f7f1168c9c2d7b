using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The belly: a bun, a food that raises the diarrhea value by 60, and the hero's poop that his
    /// diarrhea leaves behind.
    /// </summary>
    public static partial class Data
    {
        static void RegisterFoods()
        {
            var bun = Asset<StaticDataPick>("StaticDataPick", "Bun");
            bun.Id = StaticDataPkPick.Bun;
            bun.PickKey = "Bun";
            bun.Type = global::PickType.Food;
            bun.TitleKey = "pick_Bun";
            bun.SfxOnConsume = new AK.Wwise.Event();
            bun.DiarrheaValue = 60;
            bun.RuntimeLogic = Prefabs.Blank("PickLogic_Bun");

            var poop = Asset<StaticDataPick>("StaticDataPick", "HlbPoop");
            poop.Id = StaticDataPkPick.HlbPoop;
            poop.PickKey = "HlbPoop";
            poop.Type = global::PickType.Drop;
            poop.TitleKey = "pick_HlbPoop";
            poop.SfxOnConsume = new AK.Wwise.Event();
            poop.RuntimeLogic = Prefabs.Blank("PickLogic_HlbPoop");
        }
    }

    public static partial class Prefabs
    {
        /// <summary>
        /// The diarrhea's start runs the hero's diarrhea (he is thrown up, hurt, and leaves his poop).
        /// </summary>
        static void FitDiarrhea(GameObject systems)
        {
            var diarrhea = Build.Child<RlHlbDiarrhea>("HlbDiarrhea", systems.transform);
            var system = systems.GetComponent<DiarrheaSystem>();
            system.OnStartDiarrhea = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(system.OnStartDiarrhea, diarrhea.Execute);
        }
    }
}
