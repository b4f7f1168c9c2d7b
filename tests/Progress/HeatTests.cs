using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// The difficulty page's heat levels: with the final boss beaten and three heat reached, its steppers
    /// spend the heat (a step beyond what is left is refused, the last level hides its next arrow), show each level's value and the extra
    /// bing; the difficulty run's waves grow by the chosen level, and the levels are kept over a restart.
    /// </summary>
    public class HeatTests
    {
        static int Level(int moneyId) => MoneySystem.Instance.GetMoneyAmount(moneyId);

        static string Text(string name) => Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Single(t => t.name == name).text;

        static readonly string[] ToHeatPage = { "hold D 200", "wait 60", "click Tab1", "wait 10" };

        [Fact]
        public void TwoHeatLevelsAreSetOnThePageAndGrowTheDifficultyRunsWaves()
        {
            using var run = new GameRun().ToLobby().GruntWaves();
            StatisticManager.Instance.SetValue(StatisticRuntimeEnemy.GetKillSchema(DataStoreEnemy.GetEnemy(StaticDataPkEnemy.FinalBoss3)), 1);
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HeatMax, 3);
            FriendManager.Instance.GetFriend(FriendType.Gate).TurnOnFriendPanel();
            run.Input(ToHeatPage).Input("click HeatEnemyCountNext", "click HeatEnemyCountNext", "click HeatHpNext", "click HeatHpNext", "wait 5");
            Assert.Equal(2, Level(StaticDataPkMoney.HeatEnemyCount));
            Assert.Equal(1, Level(StaticDataPkMoney.HeatHp));
            Assert.Equal($"+{0.5f:P0}", Text("HeatEnemyCountLabel"));
            Assert.Equal($"+{0.25f:P0}", Text("HeatHpLabel"));
            Assert.Equal("+3", Text("HeatMoreBingText"));
            Assert.DoesNotContain(Object.FindObjectsOfType<UnityEngine.UI.Button>(), b => b.name == "HeatEnemyCountNext");
            Assert.Contains("[screen] ProgressText: 3/3", run.Log);

            int seen = run.Log.Count;
            run.Input("click NodeNormal", "wait 120", "click MapNode", "wait 400");
            Assert.True(HeatSystem.Instance.Running);
            Assert.Contains(run.Log.Skip(seen), l => l.Contains("tribe:DongYu, 个数:3"));
            // The heat HP level's +25% on the first level's HP tier (0).
            var grunt = Object.FindObjectsOfType<ActorComponentEnemy>().First(e => e.name == "Enemy_DongYu(Clone)");
            Assert.Equal((int)(grunt.EnemyData.GetMaxHp(0) * 1.25f), grunt.GetComponent<ActorComponentHp>().MaxHp);

            run.Relaunch().ToLobby();
            Assert.Equal(2, Level(StaticDataPkMoney.HeatEnemyCount));
            Assert.Equal(1, Level(StaticDataPkMoney.HeatHp));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
