using System.Linq;
using ALRARO.VeldaRia;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// Statistics, the wiki and a wiki quest: a killed enemy is counted and saved, the wiki reveals it
    /// with a red dot for its bing, and selecting it collects the quest's reward. The lobby's
    /// scarecrow dies through the game's own die path (the fight is another job's).
    /// </summary>
    public class WikiTests
    {
        static readonly string[] ToWiki = { "hold A 120", "wait 60" };

        static void KillScarecrow() =>
            Object.FindObjectsOfType<ActorComponentEnemy>().First(e => e.EnemyData.EnemyKey == "Scarecrow").TriggerEnemyDie();

        static string EntryTitle => Object.FindObjectOfType<WikiEnemyListItem>().TitleControl.text;

        static int Kills => StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>().GetEnemyKillCount(Data.QuestWikiScarecrowTarget);

        [Fact]
        public void AKilledEnemyIsRevealedAndSelectingItCollectsItsBing()
        {
            using var run = new GameRun().ToLobby();
            Assert.False(QuestSystem.Instance.CanCollectReward(Data.QuestWikiScarecrow));

            KillScarecrow();
            run.Input("wait 5");
            Assert.Equal(1, Kills);
            Assert.True(QuestSystem.Instance.CanCollectReward(Data.QuestWikiScarecrow));

            run.Input(ToWiki);
            Assert.Equal("001 enemy_Scarecrow", EntryTitle);
            Assert.Contains("[screen] BadgeText: 20", run.Log);

            int seen = run.Log.Count;
            run.Input("click WikiEnemyTitle", "wait 150");
            Assert.Contains(run.Log.Skip(seen), l => l.StartsWith("[screen] EnemyKills:") && l.Contains("1"));
            Assert.Equal(20, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.True(QuestSystem.Instance.IsCompleted(Data.QuestWikiScarecrow));

            run.Relaunch().ToLobby();
            Assert.Equal(1, Kills);
            Assert.Equal(20, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void AnUnkilledEnemyStaysHiddenAndSelectingGivesNothing()
        {
            using var run = new GameRun().ToLobby();
            run.Input(ToWiki).Input("click WikiEnemyTitle", "wait 150");
            Assert.Equal("001 ???", EntryTitle);
            Assert.Equal(0, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.False(QuestSystem.Instance.IsCompleted(Data.QuestWikiScarecrow));
        }
    }
}
