using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Game.Tests.Menus
{
    /// <summary>
    /// The pause menu in a run's fight: it lists the run's levels, locks assist mode and announces the
    /// pause, on which the HUD reads its key labels again from the player's actions.
    /// </summary>
    public class RunPauseTests
    {
        [Fact]
        public void EscapeInAFightListsTheLevelsLocksAssistModeAndRefreshesTheKeyLabels()
        {
            using var run = new GameRun().ToLobby();
            run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 400");
            // A key rebound since the HUD woke: the pause's announcement makes the ult bar read it.
            HyInputManager.Instance.GetComponent<PlayerInput>().actions.FindAction("ActionUlt").ApplyBindingOverride(0, "<Keyboard>/p");

            run.Input("Escape", "wait 30");
            Assert.True(MomentController.Instance.GamePause);
            Assert.True(EscPanel.Instance.RootGo.activeSelf);
            // The first level at its first step, the second not begun.
            Assert.Contains("[screen] ProgressText: 1/4", run.Log);
            Assert.Contains("[screen] ProgressText: 0/4", run.Log);
            Assert.Equal("P", Object.FindObjectsOfType<_VeldaRia.Scripts.UiGpBar>(true).Single(b => b.transform.root.gameObject.activeSelf).KeyText.text);
            // The unbootable-save notice is closed, so Escape leaves it alone.
            Assert.DoesNotContain(run.Log, l => l.Contains("on UnableBootNotice"));

            // Outside the lobby assist mode is locked and its subtitle shows.
            var wotou = Object.FindObjectOfType<WotouPanel>();
            Assert.True(wotou.SubtitleGo.activeSelf);
            run.Input("click WotouOn", "wait 5");
            Assert.Contains("[input] nothing to click: WotouOn", run.Log);
            Assert.False(WotouSystem.Instance.GetWotouMode());

            run.Input("Escape", "wait 5");
            Assert.False(MomentController.Instance.GamePause);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
