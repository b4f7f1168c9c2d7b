/*
 * Both tests drive a GameRun from the lobby with input commands, then read singletons such as
 * RunManager, StatisticManager and HeatSystem to check the outcome. The first sets a FinalBoss3
 * kill count and a HeatMax money amount, opens the Gate panel, raises heat, and checks which
 * directory node is shown and which run it starts. The second enters the LhzlPro debug start,
 * kills its boss with one hit, and checks the log and the kill counts. Each test ends by requiring
 * an empty error list.
 */
using System.Linq;
using _VeldaRia.Scripts;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Bosses
{
    /// <summary>
    /// The Pro bosses: the difficulty page swaps its normal node for the pro one once the pro boss heat
    /// level is chosen, and that node starts the pro run, whose boss themes fight their bosses' Pros;
    /// a Pro's boss node greets with the Pro's title, and its death is the bye, counted as the Pro's kill.
    /// </summary>
    public class ProBossTests
    {
        /// <summary>
        /// FindObjectsOfType returns only active objects, so a node that exists but is inactive
        /// counts as not shown.
        /// </summary>
        static bool Shown(string name) => Object.FindObjectsOfType<DirectoryNodeController>().Any(n => n.name == name);

        [Fact]
        public void TheProBossLevelOffersTheProRunOfTheBossesPros()
        {
            using var run = new GameRun().ToLobby().GruntWaves();
            // These two values are set before the Gate panel opens, so the panel is built with
            // them already in place.
            StatisticManager.Instance.SetValue(StatisticRuntimeEnemy.GetKillSchema(DataStoreEnemy.GetEnemy(StaticDataPkEnemy.FinalBoss3)), 1);
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HeatMax, 1);
            FriendManager.Instance.GetFriend(FriendType.Gate).TurnOnFriendPanel();
            run.Input("hold D 200", "wait 60", "click Tab1", "wait 10");
            Assert.True(Shown("NodeNormal"));
            Assert.False(Shown("NodePro"));

            run.Input("click HeatProBossNext", "wait 5");
            Assert.False(Shown("NodeNormal"));
            run.Input("click NodePro", "wait 120");
            Assert.True(HeatSystem.Instance.Running);
            var pro = RunManager.Instance.CurrentRun.RunSO;
            Assert.Same(RunManager.Instance.DifficultyProRun, pro);
            // Only the first tribe of each theme's first boss pair is compared, and in order, so
            // reordering the themes fails the test.
            Assert.Equal(new[] { "DongYuBossPro", "HorseRiderBossPro", "LongBugBossPro", "DaLeiHouBossPro", "DaLeiHouBossPro2", "LhzlBossPro", "HaiKuiBossPro", "FinalBoss1" },
                pro.AllWrapper.Select(l => l.Theme.BossAdventures.TribePairs[0].AllTribes[0].Tribe.Enemy.EnemyKey));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void AProsBossNodeGreetsWithItsTitleAndItsDeathIsTheProsBye()
        {
            using var run = new GameRun().ToLobby();
            run.Input("debug LhzlPro", "wait 10");
            BattleLogic.Instance.HuangLaoBing.GetComponent<ActorComponentHurt>().EnableAllBoxes(false);
            run.Input("wait 390");
            Assert.Contains("[screen] BossEnterText1: enemy_LhzlBossPro", run.Log);
            var boss = Object.FindObjectsOfType<ActorComponentEnemy>().Single(e => e.EnemyData.IsBoss);
            Assert.Equal(StaticDataPkEnemy.LhzlBossPro, boss.EnemyData.Id);
            // Damage equal to the boss's current HP brings it to zero in one hit.
            boss.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(boss.GetComponent<ActorComponentHp>().CurrentHp));
            run.Input("wait 300");
            Assert.Contains("[screen] BossDieText0: Victory!", run.Log);
            Assert.Equal(1, StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>().GetEnemyKillCount(boss.EnemyData));
            // The kill counts toward the Pro's enemy data only, while the base LhzlBoss stays at
            // zero.
            Assert.Equal(0, StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>().GetEnemyKillCount(DataStoreEnemy.GetEnemy(StaticDataPkEnemy.LhzlBoss)));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
