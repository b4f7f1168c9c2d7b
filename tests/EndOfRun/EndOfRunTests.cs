using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.EndOfRun
{
    /// <summary>
    /// The run's end: after the last level's clear the portal friend stands where the map friend would;
    /// its panel's button readies the portal, and the hero standing on its platform for half a second is
    /// sent away. A game-clear run shows the cleared panel, another run the lose panel's portal line;
    /// both go on to the progress panel and Space restarts.
    /// </summary>
    public class EndOfRunTests
    {
        static string Walk(float from, float to) => (to < from ? "hold A " : "hold D ") + (int)(Mathf.Abs(to - from) * 12);

        /// <summary>
        /// The debug start into the run's last level: its enemies stomped, the hero walks to the portal
        /// friend, clicks its button and walks onto the platform on his side.
        /// </summary>
        internal static void ClearTheLastLevelAndTakeThePortal(GameRun run)
        {
            Start.Data.DebugCombat.DebugStart();
            run.Input("wait 400");
            Game.Tests.Run.RunTests.StompAll(run);
            run.Input("wait 600");
            var hero = BattleLogic.Instance.HuangLaoBing.transform;
            var portal = FriendManager.Instance.GetFriend(FriendType.Portal).FriendPawn.GetComponent<FriendPawnPortal>();
            run.Input(Walk(hero.position.x, portal.transform.position.x), "wait 60", "click PortalButton", "wait 30");
            run.Input(Walk(hero.position.x, portal.PlatformAnimator.transform.position.x), "wait 60");
        }

        [Theory]
        [InlineData(true, "Game cleared")]
        [InlineData(false, "Victory")]
        public void ThePortalSendsTheHeroAwayThroughItsPanelAndTheProgressPanelToTheRestart(bool gameClearRun, string title)
        {
            using var run = new GameRun().ToLobby();
            if (!gameClearRun)
            {
                Start.Data.DebugCombat.RunSO = RunManager.Instance.FinalRun2;
            }
            ClearTheLastLevelAndTakeThePortal(run);
            var hero = BattleLogic.Instance.HuangLaoBing;
            Assert.True(hero.IsInDieState());
            Assert.Contains("[screen] BubbleText(Clone): Off I go!", run.Log);
            run.Input("wait 60");
            if (gameClearRun)
            {
                Assert.True(GameClearedPanel.Instance.RootGo.activeSelf);
                Assert.False(LosePanel.Instance.RootGo.activeSelf);
                // The music's beats turn the credits' page and show the return prompt.
                run.Input("wait 120");
                Assert.Contains("[screen] CreditsText: You cleared the game!", run.Log);
                Assert.Contains("[screen] SpaceReturnText: Space", run.Log);
                run.Input("Space");
            }
            else
            {
                Assert.True(LosePanel.Instance.RootGo.activeSelf);
                Assert.Equal("You left through the portal.", LosePanel.Instance.ZuText.text);
            }
            run.Input("wait 400");
            Assert.True(ProgressPanel.Instance.RootGo.activeSelf);
            Assert.Equal(title, ProgressPanel.Instance.Title.text);
            Assert.Contains("[screen] SumScoreText: +4", run.Log);

            run.Input("Space", "wait 120");
            Assert.False(hero, "the hero was kept");
            run.Input("Space", "wait 300");
            Assert.NotNull(BattleLogic.Instance.TryGetLobbyOnCurrentState());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
