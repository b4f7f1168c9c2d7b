using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The market stall deals the two foods sold by vendors; the one he cannot pay for stays unbought,
    /// the cheap one is paid and eaten: coins down, hp restored, diarrhea raised.
    /// </summary>
    public class MarketStallTests
    {
        [Fact]
        public void ABoughtFoodIsEatenAndADearOneStaysUnbought()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            hero.SetCurrentHp(100);
            TreeTests.Visit(run, FriendType.MarketStallMan, 10);
            Assert.Equal(new[] { "Food_Bbb", "Food_Hall" }, Object.FindObjectsOfType<PickCard>().Select(c => c.BlackBoard.Pick.PickKey).OrderBy(k => k));

            run.Input("click Buy_Food_Hall", "wait 60");
            Assert.Equal(10, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi));
            run.Input("click Buy_Food_Bbb", "wait 60");
            Assert.Equal(5, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi));
            Assert.Equal(150, hero.AcHp.CurrentHp);
            Assert.Equal(30, DiarrheaSystem.Instance.CurrentDiarrheaValue);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
