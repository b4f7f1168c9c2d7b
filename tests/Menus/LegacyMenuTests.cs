using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Menus
{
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
