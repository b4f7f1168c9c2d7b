using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The themes' stage layouts: the Gobi theme fights on the Gobi stage; the mountain run (a third
    /// run path, the table's Mountain1) on the mountain stage and its up-flow stage. The peace stage,
    /// which no node type of the map calls for (a node is done only when its fight ends), is entered
    /// with the editor's debug start "Peace"; "UpFlow" fights the mountain's grunts on the up-flow stage;
    /// "Strange" and each strange adventure's key enter the mountain's strange adventures.
    /// </summary>
    public static partial class Data
    {
        static void FitStageLayouts(RunManager runs, HyTheme gobi)
        {
            gobi.NormalCombatStagePrefabs = new[] { Prefabs.BuildGobiStage() };
            gobi.BossAdventures.StagePrefab = gobi.NormalCombatStagePrefabs[0];

            var mountain = Theme("Mountain", Prefabs.DaLeiHouTribe);
            var stage = Prefabs.BuildMountainStage(false);
            var upFlowStage = Prefabs.BuildMountainStage(true);
            // Its nodes are laid out on the mountain stage or, drawn at random, on its up-flow stage;
            // its boss fights on the first, its strange adventures on the second.
            mountain.NormalCombatStagePrefabs = new[] { stage, upFlowStage };
            mountain.BossAdventures.StagePrefab = stage;
            foreach (var adventure in mountain.StrangeAdventures)
            {
                adventure.StagePrefab = upFlowStage;
            }
            // Its nodes' clears drop a bing each.
            foreach (var step in mountain.StepDifficultyConfigGroup.AllStep)
            {
                step.BingCount = 1;
            }
            var mountainRun = Run("Mountain1", mountain, mountain);
            runs.AllRunPath = runs.AllRunPath.Append(new RunManager.RunPath { AllRun = new[] { mountainRun, Mountain2Run(mountain) } }).ToArray();
            DebugStarts["DaLeiHou"] = BossDebug("DaLeiHou", mountainRun);

            // The debug starts: an item node fighting the mountain's grunts on the up-flow stage, and
            // the chef's node on the peace stage.
            var fight = StageAdventure("UpFlowFight", upFlowStage, mountain.NormalCombatConfig.WaveTribes[0]);
            DebugStarts["UpFlow"] = AdventureDebug("UpFlow", mountainRun, fight, MapSideNodeType.Null);
            // The same fight as a drug node, and the mountain's strange adventure (its clear drops a big bing).
            DebugStarts["Drug"] = AdventureDebug("Drug", mountainRun, fight, MapSideNodeType.Null);
            DebugStarts["Drug"].MapMainNodeType = MapMainNodeType.Drug;
            DebugStarts["Strange"] = AdventureDebug("Strange", mountainRun, mountain.StrangeAdventures[0], MapSideNodeType.Null);
            // And each of its strange adventures by its key.
            foreach (var adventure in mountain.StrangeAdventures)
            {
                DebugStarts[adventure.AdventureKey] = AdventureDebug(adventure.AdventureKey, mountainRun, adventure, MapSideNodeType.Null);
            }
            var peace = StageAdventure("Peace", Prefabs.BuildPeaceStage(), null);
            DebugStarts["Peace"] = AdventureDebug("Peace", mountainRun, peace, MapSideNodeType.Chef);
            LockRuns(runs, gobi);
        }

        /// <summary>An adventure on this stage that fights one of the tribe as a boss adventure would (none: no fight).</summary>
        static StaticDataAdventure StageAdventure(string key, GameObject stage, CombatTribe tribe)
        {
            var adventure = ScriptableObject.CreateInstance<StaticDataAdventure>();
            adventure.name = "StaticDataAdventure_" + key;
            adventure.StagePrefab = stage;
            adventure.IsBossAdventure = true;
            adventure.Picks = new PickSpawnWrapper[0];
            var tribes = tribe ? new[] { new StaticDataAdventure.TribePair { Tribe = tribe, Count = 1 } } : new StaticDataAdventure.TribePair[0];
            adventure.TribePairs = new[] { new StaticDataAdventure.Wrapper { AllTribes = tribes } };
            return adventure;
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
