/*
 * Turns assist mode on from the lobby's pause menu and checks both the mode flag and the Uni_Wotou
 * perk. It relaunches to show both were saved, then turns the mode off and checks that both are
 * cleared and no errors were logged.
 */
using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// Assist mode: the pause menu's toggles grant or remove the Wotou perk and the choice is saved.
    /// </summary>
    public class AssistModeTests
    {
        /// <summary>
        /// An expression-bodied property, so it asks PerkSystem again on each read, including after
        /// the relaunch.
        /// </summary>
        static bool HasWotouPerk => PerkSystem.Instance.HasPerk(StaticDataPkPerk.Uni_Wotou);

        [Fact]
        public void TogglingInTheLobbyGrantsThePerkAndIsSaved()
        {
            using var run = new GameRun().ToLobby();
            run.Input("Escape", "wait 2", "click WotouOn", "wait 5");
            Assert.True(WotouSystem.Instance.GetWotouMode());
            Assert.True(HasWotouPerk);

            run.Relaunch().ToLobby();
            Assert.True(WotouSystem.Instance.GetWotouMode());
            Assert.True(HasWotouPerk);

            run.Input("Escape", "wait 2", "click WotouOff", "wait 5");
            Assert.False(WotouSystem.Instance.GetWotouMode());
            Assert.False(HasWotouPerk);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
