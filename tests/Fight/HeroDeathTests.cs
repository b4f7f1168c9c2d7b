using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// The hero's death: the bandit's touches take the hero's hp; the died moment shows the lose
    /// panel, then the progress panel with one score row per counter; Space then restarts the game to
    /// the title, and Space again puts a living hero back in the lobby.
    /// </summary>
    public class HeroDeathTests
    {
        [Fact]
        public void BanditKillsTheHeroLoseAndProgressPanelsThenSpaceRestarts()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            hero.transform.position = new Vector3(-4, 0.5f, 0);
            EnemyBrainTests.PutBandit(-10);
            for (int i = 0; i < 80 && !hero.IsInDieState(); i++)
            {
                run.Input("wait 10");
            }
            Assert.True(hero.IsInDieState(), "the hero lives with " + hero.AcHp.CurrentHp);
            Assert.Equal(0, hero.AcHp.CurrentHp);

            run.Input("wait 30");
            Assert.True(LosePanel.Instance.RootGo.activeSelf);
            Assert.Contains("[screen] GameOverText: You fell.", run.Log);
            Assert.Contains("[screen] GameOverClue: Game over", run.Log);
            run.Input("wait 400");
            Assert.True(ProgressPanel.Instance.RootGo.activeSelf);
            Assert.Contains("[screen] ProgressTitle: Defeat", run.Log);
            Assert.Equal(5, run.Log.Count(l => l.StartsWith("[screen] RuleText: ")));
            Assert.Contains("[screen] SumScoreText: +0", run.Log);
            Assert.Contains("[screen] SpaceToRestart: Space", run.Log);

            run.Input("Space", "wait 120");
            Assert.False(hero, "the dead hero was kept");
            run.Input("Space", "wait 300");
            var again = BattleLogic.Instance.HuangLaoBing;
            Assert.True(again && !again.IsInDieState());
            Assert.NotNull(BattleLogic.Instance.TryGetLobbyOnCurrentState());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
