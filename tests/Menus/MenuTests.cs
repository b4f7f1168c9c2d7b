using ALRARO.VeldaRia;
using ALRARO;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Menus
{
    /// <summary>
    /// The pause menu, the options and the language, run from the start: Escape in the lobby stage pauses
    /// and shows the owned perks; retry and main menu restart; options and language are kept across a
    /// relaunch.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void EscapePausesAndShowsOwnedPerksThenRetrySkipsTheTitleAndMainMenuReturnsToIt()
        {
            using var run = new GameRun().ToLobby();

            run.Input("Escape", "wait 30");
            Assert.True(MomentController.Instance.GamePause);
            Assert.True(EscPanel.Instance.RootGo.activeSelf);
            Assert.Contains("[screen] Title: perk_title_Costume_Hp_1", run.Log);

            // Escape again closes the menu.
            run.Input("Escape", "wait 5");
            Assert.False(MomentController.Instance.GamePause);
            Assert.False(EscPanel.Instance.RootGo.activeSelf);

            // Retry needs a second click: the first only arms the question mark.
            run.Input("Escape", "wait 5", "click ToggleSystem", "click RetryButton", "wait 5");
            Assert.True(GameObject.Find("QuestionMark") != null);
            Assert.Equal(1, run.Log.Count(l => l == "[screen] PressSpace: Space"));
            run.Input("click RetryButton", "wait 300");
            Assert.Equal(1, run.Log.Count(l => l == "[screen] PressSpace: Space"));
            Assert.True(BattleLogic.Instance.HuangLaoBing, "no hero after retry");
            Assert.False(MomentController.Instance.GamePause);

            run.Input("Escape", "wait 5", "click ToggleSystem", "click MainMenuButton", "click MainMenuButton", "wait 200");
            Assert.Equal(2, run.Log.Count(l => l == "[screen] PressSpace: Space"));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void EachMenuShowsOneTabAtATimeAcrossOpens()
        {
            using var run = new GameRun().ToLobby();
            run.Input("Escape", "wait 5", "click ToggleSystem", "wait 5", "Escape", "wait 5", "Escape", "wait 5");
            Assert.False(EscPanel.Instance.TabSystem.gameObject.activeSelf);
            run.Input("click ToggleSystem", "wait 5");
            Assert.True(EscPanel.Instance.TabSystem.gameObject.activeSelf && !EscPanel.Instance.TabState.gameObject.activeSelf);

            run.Input("click OptionsButton", "wait 5", "click GraphicsTabToggle", "Escape", "wait 5", "click OptionsButton", "wait 5");
            var panel = EscPanel.Instance.TabSystem.OptionsPanel;
            Assert.Equal(new[] { true, false, false, false }, new[] { panel.WrapperAudio, panel.WrapperGraphics, panel.WrapperInput,
                panel.WrapperMiscellaneous }.Select(w => w.Tab.gameObject.activeSelf));
            run.Input("click GraphicsTabToggle", "wait 5");
            Assert.True(panel.WrapperGraphics.Tab.gameObject.activeSelf && !panel.WrapperAudio.Tab.gameObject.activeSelf);
        }

        [Fact]
        public void OptionsAreKeptAcrossARelaunchAndTheKeyBindingIsSavedAsJsonAndReset()
        {
            using var run = new GameRun().ToLobby();
            run.Input("Escape", "wait 5", "click ToggleSystem", "click OptionsButton", "wait 5",
                "click BgmButton", "click SfxButton", "click SfxButton",
                "click GraphicsTabToggle", "click VsyncOnButton",
                "click MiscTabToggle", "click AlphaButton", "click BlackButton", "click ExecuteGroup2",
                "click InputTabToggle");
            // The Input System's rebinding UI writes an override; closing the tab saves them all.
            HyInputManager.Instance.GetComponent<UnityEngine.InputSystem.PlayerInput>().actions
                .FindAction("ActionUlt").ApplyBindingOverride(0, "<Keyboard>/p");
            run.Input("click AudioTabToggle", "Escape", "wait 5");
            Assert.Contains("[screen] BgmPercentText: 80%", run.Log);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
            Assert.Contains("<Keyboard>/p", PlayerPrefs.GetString("rebinds"));

            // The music volume goes to Wwise as it changes.
            Assert.Contains("[log] [Wwise] SetRTPCValue 3043206523 = 80 (global)", run.Log);
            run.Relaunch().ToLobby();
            Assert.Equal((80, 60), (HyAudio.Instance.CurrentBgmVolumePercent, HyAudio.Instance.CurrentSfxVolumePercent));
            Assert.Equal(1, QualitySettings.vSyncCount);
            Assert.Equal((60, 0), (HyCursor.Instance.CursorAlpha, HyCursor.Instance.CursorBlack));
            Assert.Equal(2, MomentController.Instance.ExecuteFastLevel);
            var ult = HyInputManager.Instance.GetComponent<UnityEngine.InputSystem.PlayerInput>().actions.FindAction("ActionUlt");
            Assert.Equal("<Keyboard>/p", ult.bindings[0].effectivePath);

            run.Input("Escape", "wait 5", "click ToggleSystem", "click OptionsButton", "click InputTabToggle",
                "click ResetBindingsButton", "click MiscTabToggle", "click CursorResetButton");
            Assert.NotEqual("<Keyboard>/p", ult.bindings[0].effectivePath);
            Assert.DoesNotContain("<Keyboard>/p", PlayerPrefs.GetString("rebinds"));
            Assert.Equal((80, 20), (HyCursor.Instance.CursorAlpha, HyCursor.Instance.CursorBlack));
        }

        [Fact]
        public void ChoosingALanguageSavesAndRestartsWithTheTitleInThatLanguage()
        {
            using var run = new GameRun().ToLobby();
            try
            {
                run.Input("Escape", "wait 5", "click ToggleSystem", "click LanguageButton", "wait 5",
                    "click LanguageButton(Clone)", "click ApplyButton", "wait 200");
                Assert.Contains("[screen] PressSpace: 空格", run.Log);
                Assert.True(GameObject.Find("LogoZhCn") && !GameObject.Find("LogoEn"), "the logo is not the Chinese one");
                Assert.Equal("zh-CN", PlayerPrefs.GetString("Language"));

                // The game's input is back after the restart; cancel leaves the language as it is.
                run.Input("Space", "wait 300", "Escape", "wait 5");
                Assert.True(EscPanel.Instance.RootGo.activeSelf);
                run.Input("click ToggleSystem", "click LanguageButton", "click CancelButton", "wait 5");
                Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);
                // The table's last row ends the file with a line feed that is no part of its text.
                Assert.EndsWith("50%", LocalizationManager.Get("event_bad_crsh2"));

                // English, the first of the two toggles, is picked back.
                run.Input("click LanguageButton", "wait 5", "click LanguageButton(Clone) 0", "click ApplyButton", "wait 200");
                Assert.Equal("[screen] PressSpace: Space", run.Log.Last(l => l.StartsWith("[screen] PressSpace")));
                Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
            }
            finally
            {
                // The table is one per process, as in the player: the next test starts in English.
                LocalizationManager.Instance.SetCurrentLanguage("en");
            }
        }
    }

    /// <summary>
    /// The legacy menu (MenuLogic, MenuUI): no scene of the game loads it, so it runs here alone on the
    /// engine stand-in. Space fades the prompt out, and half a second later "3Play" loads.
    /// </summary>
    public class LegacyMenuTests
    {
        [Fact]
        public void SpaceFadesThePromptAndLoadsThePlaySceneHalfASecondLater()
        {
            using var run = new GameRun();
            bool played = false;
            Engine.RegisterScene("3Play", () => played = true);
            var root = new GameObject("Menu");
            root.SetActive(false);
            var ui = root.AddComponent<MenuUI>();
            ui.SpaceToStart = new GameObject("SpaceToStart").AddComponent<Image>();
            ui.SpaceToStart.transform.SetParent(root.transform, false);
            root.AddComponent<MenuLogic>().UI = ui;
            root.SetActive(true);

            run.Input("wait 10", "Space", "wait 20");
            Assert.Equal(0f, ui.SpaceToStart.color.a, 3);
            Assert.Equal(2f, ui.SpaceToStart.transform.localScale.x, 3);
            Assert.False(played);

            // A second Space does not start the transition again.
            run.Input("Space", "wait 15");
            Assert.True(played);
            Assert.Equal("3Play", SceneManager.GetActiveScene().name);
            Assert.Empty(run.Errors);
        }
    }
}
