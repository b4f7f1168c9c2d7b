using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// Assist mode: the pause menu's toggles grant or remove the Wotou perk and the choice is saved.
    /// Refresh is what the pause menu's OnShow calls.
    /// </summary>
    public class AssistModeTests
    {
        static bool HasWotouPerk => PerkSystem.Instance.HasPerk(StaticDataPkPerk.Uni_Wotou);

        [Fact]
        public void TogglingInTheLobbyGrantsThePerkAndIsSaved()
        {
            using var run = new GameRun().ToLobby();
            Object.FindObjectOfType<WotouPanel>().Refresh();
            run.Input("click WotouOn", "wait 5");
            Assert.True(WotouSystem.Instance.GetWotouMode());
            Assert.True(HasWotouPerk);

            run.Relaunch().ToLobby();
            Assert.True(WotouSystem.Instance.GetWotouMode());
            Assert.True(HasWotouPerk);

            Object.FindObjectOfType<WotouPanel>().Refresh();
            run.Input("click WotouOff", "wait 5");
            Assert.False(WotouSystem.Instance.GetWotouMode());
            Assert.False(HasWotouPerk);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
