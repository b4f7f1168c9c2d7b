using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// The lobby tutorial: its steps tick only while Tab shows the list; moving, jumping and the
    /// weapon's attack finish it, which drops the ammo once — a finished tutorial is kept in the save.
    /// </summary>
    public class TutorialTests
    {
        static bool[] Ticks => Object.FindObjectsOfType<LobbyTutorialStep>().Select(s => s.Finish).ToArray();

        [Fact]
        public void TabShowsTheStepsAndFinishingThemDropsTheAmmoOnce()
        {
            using var run = new GameRun().ToLobby();
            run.Input("hold D 10", "wait 5");
            Assert.DoesNotContain(true, Ticks);

            run.Input("Tab", "wait 5");
            Assert.Equal(3, Ticks.Length);
            run.Input("hold D 10", "Space", "wait 10");
            Assert.Equal(2, Ticks.Count(t => t));
            Assert.False(LobbyTutorial.Instance.TutorialDone);

            run.Input("hold J 40", "wait 60");
            Assert.All(Ticks, Assert.True);
            Assert.True(LobbyTutorial.Instance.TutorialDone);
            Assert.Equal("Ammo", Object.FindObjectOfType<PickItem>().Pick.PickKey);

            // The next save (a weapon swap's, a stage's) keeps it; the next launch drops no more ammo.
            HySaveSystem.Instance.SaveCurrentData();
            run.Relaunch().ToLobby();
            Assert.True(LobbyTutorial.Instance.TutorialDone);
            run.Input("Tab", "hold D 10", "Space", "wait 10", "hold J 40", "wait 60");
            Assert.All(Ticks, Assert.True);
            Assert.Null(Object.FindObjectOfType<PickItem>());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
