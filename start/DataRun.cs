using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The runs: two run paths (the second locked), the final and difficulty runs; each run two levels
    /// of one theme, whose steps follow its difficulty configs and whose combat stages spawn the
    /// grunt's tribe.
    /// </summary>
    public static partial class Data
    {
        /// <summary>The run that a new player picks first (the first run path's first run).</summary>
        public static HyRun FirstRun { get; private set; }

        /// <summary>A debug combat start (HyDebugCombatSO.DebugStart) into the final run's last node.</summary>
        public static HyDebugCombatSO DebugCombat { get; private set; }

        /// <summary>The editor's debug starts by name (the start's "debug NAME" command runs one).</summary>
        public static readonly System.Collections.Generic.Dictionary<string, HyDebugCombatSO> DebugStarts = new System.Collections.Generic.Dictionary<string, HyDebugCombatSO>();

        /// <summary>RunManager's run paths and runs; the lock on the second path.</summary>
        public static void FillRuns(RunManager runs)
        {
            var theme = Theme("Forest", Prefabs.BossTribe);
            FirstRun = Run("Forest1", theme, theme);
            var gobi = Theme("Gobi", Prefabs.HorseRiderTribe);
            var locked = Run("Forest2", theme, gobi);
            runs.AllRunPath = new[]
            {
                new RunManager.RunPath { AllRun = new[] { FirstRun } },
                new RunManager.RunPath { AllRun = new[] { locked } },
            };
            // The final runs end in the final theme, whose one step is its boss.
            var final = Theme("Final", Prefabs.FinalBossTribe);
            final.IsFinal = true;
            final.BossAdventures.StagePrefab = Prefabs.FinalBossStage;
            runs.FinalRun1 = Run("Final1", theme, final);
            runs.FinalRun2 = Run("Final2", theme, final);
            var cave = Theme("Cave", Prefabs.LongBugTribe);
            // The difficulty run goes on past the cave to the final theme (the pro run: DataBosses.cs): HeatSystem ends a heat round at
            // FinalBoss3's death.
            runs.DifficultyRun = Run("Difficulty", theme, cave, final);

            var runLock = Asset<StaticDataLock>("StaticDataLock", "Run_Gobi2");
            runLock.Id = StaticDataPkLock.Run_Gobi2;
            runLock.LockKey = "Run_Gobi2";
            runLock.RelatedEntity = new Object[] { locked };

            // The editor's debug start: the final run's last level, its one node entered as an item
            // node that fights the final theme's grunts as its boss adventure would.
            var fight = ScriptableObject.CreateInstance<StaticDataAdventure>();
            fight.name = "StaticDataAdventure_FinalFight";
            fight.StagePrefab = Prefabs.CombatStage;
            fight.IsBossAdventure = true;
            fight.Picks = new PickSpawnWrapper[0];
            fight.TribePairs = new[] { new StaticDataAdventure.Wrapper { AllTribes = new[] { new StaticDataAdventure.TribePair { Tribe = final.NormalCombatConfig.WaveTribes[0], Count = 1 } } } };
            DebugCombat = ScriptableObject.CreateInstance<HyDebugCombatSO>();
            DebugCombat.name = "HyDebugCombat_FinalItem";
            DebugCombat.Override = HyDebugCombatSO.OverrideType.AsAdventure;
            DebugCombat.RunSO = runs.FinalRun1;
            DebugCombat.LevelIndex = 1;
            DebugCombat.MapMainNodeType = MapMainNodeType.Item;
            DebugCombat.Adventure = fight;
            DebugStarts.Clear();
            Prefabs.FamilyDebugStarts();
            DebugStarts["Item"] = DebugCombat;
            // A boss node of each boss adventure, in its run's last level.
            DebugStarts["Boss"] = BossDebug("DongYu", FirstRun);
            DebugStarts["HorseRider"] = BossDebug("HorseRider", locked);
            DebugStarts["LongBug"] = BossDebug("LongBug", runs.DifficultyRun);
            DebugStarts["LongBug"].LevelIndex = 1;
            DebugStarts["LongBug"].Adventure = cave.BossAdventures;
            // The final run's last level as generated: its one node, the final boss.
            var finalBoss = ScriptableObject.CreateInstance<HyDebugCombatSO>();
            finalBoss.name = "HyDebugCombat_FinalBoss";
            finalBoss.Override = HyDebugCombatSO.OverrideType.None;
            finalBoss.RunSO = runs.FinalRun1;
            finalBoss.LevelIndex = 1;
            DebugStarts["FinalBoss"] = finalBoss;
            // The difficulty run's last level, its final boss (a heat run once the difficulty page's node was picked).
            var difficulty = Object.Instantiate(finalBoss);
            difficulty.name = "HyDebugCombat_Difficulty";
            difficulty.RunSO = runs.DifficultyRun;
            difficulty.LevelIndex = 2;
            DebugStarts["Difficulty"] = difficulty;
            DebugStarts["WbChallenge"] = WbChallengeDebug();
            // The same node with Duzi's challenge.
            DebugStarts["WbDuzi"] = WbChallengeDebug();
            DebugStarts["WbDuzi"].name = "HyDebugCombat_WbDuzi";
            DebugStarts["WbDuzi"].WbChallengeHero = WbDuziHero;
            // And with Jiao's among the grunt's waves, whose fall drops one of his tavern perks (JDash, JStomp, …).
            DebugStarts["WbJiao"] = WbChallengeDebug();
            DebugStarts["WbJiao"].name = "HyDebugCombat_WbJiao";
            DebugStarts["WbJiao"].WbChallengeHero = WbJiaoHero;
            DebugStarts["WbJiao"].WaveGroupPool = new[] { DebugStarts["WbJiao"].WaveGroupPool[0] };
            DebugStarts["Gold"] = GoldDebug();
            DebugStarts["CanStall"] = CanStallDebug(theme);
            DebugStarts["Hate"] = HateDebug(theme);
            DebugStarts["Tavern"] = TavernDebug(theme);
            FillBossRuns(theme);
            FitStageLayouts(runs, gobi);
            FillProRun(runs);
        }

        /// <summary>A debug start into a boss node of the run's last level, with that level's boss adventure.</summary>
        static HyDebugCombatSO BossDebug(string key, HyRun run)
        {
            var debug = ScriptableObject.CreateInstance<HyDebugCombatSO>();
            debug.name = "HyDebugCombat_" + key;
            debug.Override = HyDebugCombatSO.OverrideType.AsAdventure;
            debug.RunSO = run;
            debug.LevelIndex = run.AllWrapper.Length - 1;
            debug.MapMainNodeType = MapMainNodeType.Boss;
            debug.Adventure = run.AllWrapper[debug.LevelIndex].Theme.BossAdventures;
            return debug;
        }

        /// <summary>
        /// A run of these levels, each with steps 0, 1 and 1 of its theme's difficulty table: three
        /// steps before the boss, as the Wb challenge (offered from the third step on) needs.
        /// </summary>
        static HyRun Run(string key, params HyTheme[] levels)
        {
            var run = ScriptableObject.CreateInstance<HyRun>();
            run.name = "HyRun_" + key;
            run.Key = key;
            run.AllWrapper = new HyRun.Wrapper[levels.Length];
            for (int i = 0; i < levels.Length; i++)
            {
                run.AllWrapper[i] = new HyRun.Wrapper { Theme = levels[i], HpTier = i, StepDifficultyIndexArr = new[] { 0, 1, 1 } };
            }
            return run;
        }

        /// <summary>
        /// A theme: one combat stage, the grunt and the theme's enemy families as wave tribes, the grunt
        /// as guest tribe, a difficulty row per step (one wave tribe, no guest, locked enemies from the
        /// second step on, fifteen coins and no bing picks dropped), a boss adventure and the table's strange
        /// adventures on the same stage; the boss adventure fights the given boss tribe.
        /// </summary>
        static HyTheme Theme(string key, CombatTribe bossTribe)
        {
            var theme = ScriptableObject.CreateInstance<HyTheme>();
            theme.name = "HyTheme_" + key;
            theme.Key = key;
            theme.NameKey = "theme_" + key;
            theme.BgmEvent = new AK.Wwise.Event { Name = "Play_BGM_Combat_Gobi" };
            theme.NormalCombatStagePrefabs = new[] { Prefabs.CombatStage };

            var tribe = ScriptableObject.CreateInstance<CombatTribe>();
            tribe.name = "CombatTribe_Grunt";
            tribe.Enemy = Prefabs.EnemyData;
            // The grunts stand about the stage's enemy socket, a little apart.
            tribe.SocketAcquirement = new SocketAcquirement { SocketKey = "Enemy", Offset = Vector2.zero, Size = new Vector2(3, 0) };
            tribe.StepInfo = new System.Collections.Generic.List<CombatTribe.Step> { new CombatTribe.Step(2, 0), new CombatTribe.Step(3, 0) };
            var waves = new System.Collections.Generic.List<CombatTribe> { tribe };
            // The families' kinds of this theme join its waves.
            waves.AddRange(Prefabs.FamilyTribes(key, tribe));
            waves.AddRange(Prefabs.FamilyTribes(key));
            theme.NormalCombatConfig = new HyTheme.NormalRoomWrapper { WaveTribes = waves.ToArray(), GuestTribes = new[] { tribe } };

            theme.StepDifficultyConfigGroup = ScriptableObject.CreateInstance<StepDifficultyConfigGroup>();
            theme.StepDifficultyConfigGroup.AllStep = new[]
            {
                new StepDifficultyConfig { WaveTribeCount = 1, GuestTribeCount = 0, MaxWaveTribeTypeCount = 1, MaxGuestTribeTypeCount = 0, TotalCoin = 15, BingCount = 0 },
                new StepDifficultyConfig { WaveTribeCount = 1, GuestTribeCount = 0, MaxWaveTribeTypeCount = 1, MaxGuestTribeTypeCount = 0, TotalCoin = 15, BingCount = 0, NativeRatio01 = 0.5f, OneLockProb = 0.4f, TwoLockProb = 0.2f },
            };

            var boss = ScriptableObject.CreateInstance<StaticDataAdventure>();
            boss.name = "StaticDataAdventure_Boss" + key;
            boss.StagePrefab = Prefabs.CombatStage;
            boss.IsBossAdventure = true;
            boss.Picks = new PickSpawnWrapper[0];
            boss.TribePairs = new[] { new StaticDataAdventure.Wrapper { AllTribes = new[] { new StaticDataAdventure.TribePair { Tribe = bossTribe, Count = 1 } } } };
            theme.BossAdventures = boss;
            // The table's strange adventures (SA_*), each a titled fight against the fighting grunts, on the same stage.
            var fighters = ScriptableObject.CreateInstance<CombatTribe>();
            fighters.name = "CombatTribe_Fighter";
            fighters.Enemy = Prefabs.FighterData;
            fighters.SocketAcquirement = tribe.SocketAcquirement;
            fighters.StepInfo = tribe.StepInfo;
            var strange = new System.Collections.Generic.List<StaticDataAdventure>();
            Each(typeof(StaticDataPkAdventure), (adventureKey, id) =>
            {
                if (!adventureKey.StartsWith("SA_"))
                {
                    return;
                }
                var ambush = ScriptableObject.CreateInstance<StaticDataAdventure>();
                ambush.name = "StaticDataAdventure_" + adventureKey + key;
                ambush.Id = id;
                ambush.AdventureKey = adventureKey;
                ambush.TitleKey = "adventure_" + adventureKey;
                ambush.StagePrefab = Prefabs.CombatStage;
                // Its clear drops a big bing and a lucky bag.
                ambush.Picks = new[] { new PickSpawnWrapper { PickData = Resources.Load<StaticDataPick>("StaticDataPick/StaticDataPick_BigBing"), Count = 1 },
                    new PickSpawnWrapper { PickData = Resources.Load<StaticDataPick>("StaticDataPick/StaticDataPick_LuckyBag"), Count = 1 } };
                ambush.TribePairs = new[] { new StaticDataAdventure.Wrapper { AllTribes = new[] { new StaticDataAdventure.TribePair { Tribe = fighters, Count = 1 } } } };
                strange.Add(ambush);
            });
            theme.StrangeAdventures = strange.ToArray();
            return theme;
        }
    }
}
