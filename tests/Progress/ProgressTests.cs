using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// Account progress: the lobby stage's teardown starts the run's counting (a kill in the lobby is not
    /// counted); at the run's end the progress panel turns the kills and clears into experience and
    /// levels, which open what the tiers grant and are saved by the restart.
    /// </summary>
    public class ProgressTests
    {
        [Fact]
        public void ARunsKillsAndClearTurnIntoExperienceAndLevelsThatOpenTheStallAndAreSaved()
        {
            using var run = new GameRun().ToLobby();
            var progress = ProgressSystem.Instance;
            Object.FindObjectsOfType<ActorComponentEnemy>().First(e => e.EnemyData.EnemyKey == "Scarecrow").TriggerEnemyDie();
            Assert.Equal(0, progress.Counters().Sum(c => c.Count));
            Assert.True(progress.IsLocked("MarketStall"));

            // 26 of tier 1's 10: the run's 4 (two kills, one clear at 2) fill tier 1 and then tier 2 (20).
            progress.Experience = 26;
            Game.Tests.EndOfRun.EndOfRunTests.ClearTheLastLevelAndTakeThePortal(run);
            run.Input("wait 180", "Space", "wait 400");
            Assert.Equal(new[] { 2, 0, 0, 1, 0 }, progress.Counters().Select(c => c.Count));
            Assert.Equal((2, 0), (progress.Level, progress.Experience));
            Assert.False(progress.IsLocked("MarketStall"));
            Assert.False(progress.IsLocked("NotATierReward"));

            // Space restarts (the save is written); the lobby's progress vendor shows two tiers of three.
            run.Input("Space", "wait 120", "Space", "wait 300");
            Assert.Equal((2, 0), (ProgressSystem.Instance.Level, ProgressSystem.Instance.Experience));
            run.Input("hold D 125", "wait 60", "hover Icon", "wait 3");
            Assert.Contains("[screen] ProgressAchievement: Achievements: 2/3", run.Log);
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
