using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The themes' stage layouts: the Gobi theme fights on the Gobi stage; the mountain run (a third
    /// run path, the table's Mountain1) on the mountain stage, its strange adventure on the up-flow
    /// stage. The peace stage, which no node type of the map calls for (a node is done only when its
    /// fight ends), is entered with the editor's debug start "Peace"; so is the up-flow adventure.
    /// </summary>
    public static partial class Data
    {
        static void FitStageLayouts(RunManager runs, HyTheme gobi)
        {
            gobi.NormalCombatStagePrefabs = new[] { Prefabs.BuildGobiStage() };
            gobi.BossAdventures.StagePrefab = gobi.NormalCombatStagePrefabs[0];

            var mountain = Theme("Mountain", Prefabs.BossTribe);
            mountain.NormalCombatStagePrefabs = new[] { Prefabs.BuildMountainStage(false) };
            mountain.BossAdventures.StagePrefab = mountain.NormalCombatStagePrefabs[0];
            var upFlow = mountain.StrangeAdventures[0];
            upFlow.StagePrefab = Prefabs.BuildMountainStage(true);
            var mountainRun = Run("Mountain1", mountain, mountain);
            runs.AllRunPath = runs.AllRunPath.Append(new RunManager.RunPath { AllRun = new[] { mountainRun } }).ToArray();

            DebugStarts["UpFlow"] = AdventureDebug("UpFlow", mountainRun, upFlow, MapSideNodeType.StrangeAdventure);
            var peace = ScriptableObject.CreateInstance<StaticDataAdventure>();
            peace.name = "StaticDataAdventure_Peace";
            peace.StagePrefab = Prefabs.BuildPeaceStage();
            peace.Picks = new PickSpawnWrapper[0];
            peace.TribePairs = new StaticDataAdventure.Wrapper[0];
            DebugStarts["Peace"] = AdventureDebug("Peace", mountainRun, peace, MapSideNodeType.Chef);
        }

        /// <summary>A debug start into the run's first level, its node entered as an item node with this adventure and side.</summary>
        static HyDebugCombatSO AdventureDebug(string key, HyRun run, StaticDataAdventure adventure, MapSideNodeType side)
        {
            var debug = ScriptableObject.CreateInstance<HyDebugCombatSO>();
            debug.name = "HyDebugCombat_" + key;
            debug.Override = HyDebugCombatSO.OverrideType.AsAdventure;
            debug.RunSO = run;
            debug.MapMainNodeType = MapMainNodeType.Item;
            debug.MapSideNodeType = side;
            debug.Adventure = adventure;
            return debug;
        }
    }
}
