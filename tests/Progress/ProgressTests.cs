using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// Account progress. A run's end is not reachable from the lobby yet: the run's counting starts as
    /// the lobby stage's teardown starts it, kills arrive as the enemies' die path raises them, and the
    /// experience and levels are applied the way the end-of-run score animation applies them.
    /// </summary>
    public class ProgressTests
    {
        // ProgressScoreController.ScoreAnimation: each count's score (rounded up) becomes
        // experience, and each filled tier raises the level.
        static void ApplyRunScore(ProgressSystem progress)
        {
            int score = progress.Counters().Sum(c => Mathf.CeilToInt(c.Count * c.Score));
            var tier = progress.GetCurrentProgressEntry();
            // As there, one pass runs even for a zero score, so a requirement already met levels up.
            do
            {
                if (!tier)
                {
                    break;
                }
                if (score > 0)
                {
                    progress.Experience++;
                    score--;
                }
                while (tier && progress.Experience >= tier.ExperienceDelta)
                {
                    progress.Experience -= tier.ExperienceDelta;
                    progress.Level++;
                    tier = progress.GetCurrentProgressEntry();
                }
            } while (score > 0);
        }

        [Fact]
        public void ARunsKillsTurnIntoExperienceAndLevelsThatOpenTheStallAndAreSaved()
        {
            using var run = new GameRun().ToLobby();
            var progress = ProgressSystem.Instance;
            var scarecrow = Object.FindObjectsOfType<ActorComponentEnemy>().First(e => e.EnemyData.EnemyKey == "Scarecrow");
            Assert.True(progress.IsLocked("MarketStall"));

            scarecrow.TriggerEnemyDie();
            Assert.Equal(0, progress.Counters().Sum(c => c.Count));

            progress.StartCounting();
            for (int i = 0; i < 12; i++)
            {
                scarecrow.TriggerEnemyDie();
            }
            progress.StopCounting();
            scarecrow.TriggerEnemyDie();
            Assert.Equal(12, progress.Counters().First().Count);

            // 12 experience: tier 1 (10) is filled, 2 carry over into tier 2 (20).
            ApplyRunScore(progress);
            Assert.Equal(1, progress.Level);
            Assert.Equal(2, progress.Experience);
            Assert.True(progress.IsLocked("MarketStall"));

            HySaveSystem.Instance.SaveCurrentData();
            run.Relaunch().ToLobby();
            progress = ProgressSystem.Instance;
            Assert.Equal(1, progress.Level);
            Assert.Equal(2, progress.Experience);
            // The progress vendor shows one tier earned of three; the last one is locked.
            run.Input("hold D 125", "wait 60", "hover Icon", "wait 3");
            Assert.Contains("[screen] ProgressAchievement: Achievements: 1/3", run.Log);
            Assert.Contains("[screen] TooltipState: Locked", run.Log);

            progress.Experience = 30;
            ApplyRunScore(progress);
            Assert.False(progress.IsLocked("MarketStall"));
            Assert.False(progress.IsLocked("NotATierReward"));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void TheLevelStopsAtTheTierCountWhereExperienceStaysZero()
        {
            using var run = new GameRun().ToLobby();
            var progress = ProgressSystem.Instance;
            progress.Level = 5;
            Assert.Equal(3, progress.Level);
            Assert.Null(progress.GetCurrentProgressEntry());
            progress.Experience = 7;
            Assert.Equal(0, progress.Experience);
            Assert.False(progress.IsLocked("Progress_3"));
        }
    }
}
