using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// The best time of a heat run: the difficulty page's node starts the heat, the HUD timer counts the
    /// fight, and the final boss's last phase ends the round — its time is kept as the heat total's best
    /// time (shown, and kept over a restart), the heat reached rises; the options hide the timer.
    /// </summary>
    public class BestTimeTests
    {
        static string Schema => BestTimeRecorder.GetSchema(0);

        static ActorComponentEnemy Boss() => Object.FindObjectsOfType<ActorComponentEnemy>()
            .SingleOrDefault(e => e.EnemyData && e.EnemyData.IsBoss && e.GetComponent<ActorComponentHp>().CurrentHp > 0);

        [Fact]
        public void FellingTheFinalBossInAHeatRunKeepsItsTime()
        {
            using var run = new GameRun().ToLobby();
            StatisticManager.Instance.SetValue(StatisticRuntimeEnemy.GetKillSchema(DataStoreEnemy.GetEnemy(StaticDataPkEnemy.FinalBoss3)), 1);
            FriendManager.Instance.GetFriend(FriendType.Gate).TurnOnFriendPanel();
            run.Input("hold D 200", "wait 60", "click Tab1", "wait 10", "click NodeNormal", "wait 60", "debug Difficulty", "wait 10");
            BattleLogic.Instance.HuangLaoBing.GetComponent<ActorComponentHurt>().EnableAllBoxes(false);
            run.Input("wait 390");
            Assert.Contains("[screen] TimerText: 00:03", run.Log);
            Assert.False(StatisticManager.Instance.HasValue(Schema));

            for (int phase = 1; phase <= 3; phase++)
            {
                var boss = Boss();
                boss.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(boss.GetComponent<ActorComponentHp>().CurrentHp));
                run.Input("wait 600");
            }
            Assert.Null(Boss());
            float best = BestTimeRecorder.Instance.GetBestTime(Schema);
            Assert.InRange(best, 20, 40);
            Assert.Equal(1, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatMax));
            Assert.Contains(run.Log, l => l.StartsWith("[screen] BestTimeText: 00:"));
            Assert.True(Object.FindObjectOfType<BestTimeWidget>().RootGo.activeSelf);

            run.Relaunch().ToLobby();
            Assert.Equal(best, BestTimeRecorder.Instance.GetBestTime(Schema));
            run.Input("Escape", "wait 5", "click ToggleSystem", "click OptionsButton", "click MiscTabToggle", "click TimerVisibleGroup1", "Escape", "wait 5", "Escape", "wait 5");
            run.Input("hold D 200", "wait 60", "click Tab1", "wait 10", "click NodeNormal", "wait 60");
            Assert.True(HeatSystem.Instance.Running);
            Assert.False(Object.FindObjectOfType<BestTimeWidget>().RootGo.activeSelf);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
