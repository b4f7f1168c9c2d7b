/*
 * Killing the lobby's Scarecrow three times must complete the achievement quest on the third kill
 * only, without Steam. After a relaunch the quest must stay completed with no reward to collect
 * and a kill count of 3. A second test puts four condition components on a bare GameObject, checks
 * that none holds at first, then meets each one.
 */
using System.Linq;
using ALRARO.VeldaRia;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// Quests and achievements: a statistic's change completes an achievement quest once its
    /// condition holds, and the achievement reward reaches TriggerAchievement, which does nothing
    /// while Steam is absent; the completion is saved.
    /// </summary>
    public class QuestTests
    {
        /// <summary>
        /// First throws if no enemy has the key Scarecrow; each call raises the kill count by one,
        /// as the count of 3 checked later shows.
        /// </summary>
        static void KillScarecrow() =>
            Object.FindObjectsOfType<ActorComponentEnemy>().First(e => e.EnemyData.EnemyKey == "Scarecrow").TriggerEnemyDie();

        [Fact]
        public void TheThirdKillCompletesTheAchievementQuestAndItStaysDone()
        {
            using var run = new GameRun().ToLobby();
            KillScarecrow();
            KillScarecrow();
            Assert.False(QuestSystem.Instance.IsCompleted(Data.QuestAchievement));

            KillScarecrow();
            Assert.True(QuestSystem.Instance.IsCompleted(Data.QuestAchievement));
            // The quest completed while SteamManager is uninitialized, so completion does not
            // depend on Steam.
            Assert.False(SteamManager.Initialized);

            run.Relaunch().ToLobby();
            Assert.True(QuestSystem.Instance.IsCompleted(Data.QuestAchievement));
            Assert.False(QuestSystem.Instance.CanCollectReward(Data.QuestAchievement));
            Assert.Equal(3, StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>().GetEnemyKillCount(Data.QuestWikiScarecrowTarget));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void ConditionsReadTheirStatisticsLocksAndLevel()
        {
            using var run = new GameRun().ToLobby();
            var go = new GameObject("Conditions");
            var kills = go.AddComponent<RlQuestRequireStatisticKillEnemy>();
            kills.Target = Data.QuestWikiScarecrowTarget;
            var unlock = go.AddComponent<RlQuestRequireUnlock>();
            unlock.RequireLocks = new[] { Data.LockAttack };
            var level = go.AddComponent<RlQuestRequireProgress>();
            level.RequireLevel = 1;
            var bing = go.AddComponent<RlQuestRequireBing>();
            bing.RequireTotalAmount = 10;
            // One condition already true at the start fails this whole assert.
            Assert.False(kills.IsFulfill() || unlock.IsFulfill() || level.IsFulfill() || bing.IsFulfill());

            KillScarecrow();
            LockSystem.Instance.Unlock(Data.LockAttack);
            ProgressSystem.Instance.Level = 1;
            // Bing held plus bing spent on bars counts.
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Bing, 4);
            // 4 held plus 6 spent is exactly the RequireTotalAmount of 10, so the bound is reached
            // only when both amounts count.
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.SpendBing, 6);
            Assert.True(kills.IsFulfill() && unlock.IsFulfill() && level.IsFulfill() && bing.IsFulfill());
        }
    }
}
