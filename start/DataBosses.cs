using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The themes of the other bosses, each the last level of a run of its own (no run path offers
    /// it yet), and a debug start into each one's boss node (DaLeiHou's mountain: the mountain run's).
    /// The difficulty page offers the pro run once the pro boss heat level is chosen
    /// (HeatSystem.GetProBossLevel, DirectoryPaperPage1): its levels are the boss themes again, each
    /// fighting its boss's Pro of the table at its boss node, before the final theme.
    /// </summary>
    public static partial class Data
    {
        static void FillBossRuns(HyTheme first)
        {
            var lhzl = Theme("Lhzl", Prefabs.LhzlTribe);
            DebugStarts["Lhzl"] = BossDebug("Lhzl", Run("Lhzl", first, lhzl));
            var sea = Theme("Sea", Prefabs.HaiKuiTribe);
            DebugStarts["HaiKui"] = BossDebug("HaiKui", Run("Sea", first, sea));
        }

        /// <summary>
        /// The pro run: each boss theme (as its debug start reaches it) with its boss's Pro, then the final
        /// theme; a debug start "&lt;boss&gt;Pro" into each Pro's boss node. The second mountain's DaLeiHouBossPro2
        /// fights under DaLeiHou's Pro adventure (the table has none of its own).
        /// </summary>
        static void FillProRun(RunManager runs)
        {
            var bosses = new[]
            {
                ("Boss", "DongYuPro", StaticDataPkEnemy.DongYuBossPro, StaticDataPkAdventure.Boss_DongYuPro),
                ("HorseRider", "HorseRiderPro", StaticDataPkEnemy.HorseRiderBossPro, StaticDataPkAdventure.Boss_HorseRiderPro),
                ("LongBug", "LongBugPro", StaticDataPkEnemy.LongBugBossPro, StaticDataPkAdventure.Boss_LongBugPro),
                ("DaLeiHou", "DaLeiHouPro", StaticDataPkEnemy.DaLeiHouBossPro, StaticDataPkAdventure.Boss_DaLeiHouPro),
                ("DaLeiHou2", "DaLeiHou2Pro", StaticDataPkEnemy.DaLeiHouBossPro2, StaticDataPkAdventure.Boss_DaLeiHouPro),
                ("Lhzl", "LhzlPro", StaticDataPkEnemy.LhzlBossPro, StaticDataPkAdventure.Boss_LhzlPro),
                ("HaiKui", "HaiKuiPro", StaticDataPkEnemy.HaiKuiBossPro, StaticDataPkAdventure.Boss_HaiKuiPro),
            };
            var levels = new HyTheme[bosses.Length + 1];
            for (int i = 0; i < bosses.Length; i++)
            {
                var (normal, _, enemyId, adventureId) = bosses[i];
                var theme = DebugStarts[normal].RunSO.AllWrapper[DebugStarts[normal].LevelIndex].Theme;
                levels[i] = Object.Instantiate(theme);
                levels[i].name = theme.name + "Pro";
                var adventure = levels[i].BossAdventures = Object.Instantiate(theme.BossAdventures);
                adventure.name = "StaticDataAdventure_" + KeyOf(typeof(StaticDataPkAdventure), adventureId);
                adventure.Id = adventureId;
                adventure.AdventureKey = KeyOf(typeof(StaticDataPkAdventure), adventureId);
                var tribe = Prefabs.TribeOf(Prefabs.ProBoss(theme.BossAdventures.TribePairs[0].AllTribes[0].Tribe.Enemy, enemyId));
                adventure.TribePairs = new[] { new StaticDataAdventure.Wrapper { AllTribes = new[] { new StaticDataAdventure.TribePair { Tribe = tribe, Count = 1 } } } };
            }
            levels[bosses.Length] = runs.DifficultyRun.AllWrapper[^1].Theme;
            runs.DifficultyProRun = Run("DifficultyPro", levels);
            for (int i = 0; i < bosses.Length; i++)
            {
                var debug = BossDebug(bosses[i].Item2, runs.DifficultyProRun);
                debug.LevelIndex = i;
                debug.Adventure = levels[i].BossAdventures;
                DebugStarts[bosses[i].Item2] = debug;
            }
        }
    }

    public static partial class Prefabs
    {
        /// <summary>A boss's Pro: the boss's prefab again (a copy named for the Pro) under the Pro's table id and key.</summary>
        internal static StaticDataEnemy ProBoss(StaticDataEnemy boss, int id)
        {
            string key = Data.KeyOf(typeof(StaticDataPkEnemy), id);
            var prefab = Object.Instantiate(boss.Prefab, Root);
            prefab.name = "Enemy_" + key;
            var data = Data.Asset<StaticDataEnemy>("StaticDataEnemy", key);
            data.Id = id;
            data.EnemyKey = key;
            data.TitleKey = "enemy_" + key;
            data.IsBoss = true;
            data.LevelHpArr = new System.Collections.Generic.List<int>(boss.LevelHpArr);
            data.Prefab = prefab;
            data.ShowEnemyInWiki = boss.ShowEnemyInWiki;
            return data;
        }
    }
}
