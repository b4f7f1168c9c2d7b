using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>The HUD's coin counter follows the coins (a purchase lowers it); the bing counter is left alone.</summary>
    public class MoneyWidgetTests
    {
        [Fact]
        public void TheCoinCounterFollowsACoinChange()
        {
            using var run = new GameRun().ToLobby();
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, 37);
            run.Input("wait 2");
            Assert.Contains("[screen] HuangBiCounter: 37<sprite=0>", run.Log);
            Assert.DoesNotContain(run.Log, l => l.StartsWith("[screen] BingCounterHud: 37"));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
