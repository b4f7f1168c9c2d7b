using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The chef's meals in turn: refused at full health and when the coins fall short; a meal paid
    /// restores its hp; after the last one the card takes no more clicks.
    /// </summary>
    public class ChefTests
    {
        [Fact]
        public void MealsAreEatenInTurnWhilePaidAndHurt()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            TreeTests.Visit(run, FriendType.ChefMan, 25);
            run.Input("click ChefCard", "wait 60");
            Assert.Equal(25, HuangBiSystem.Instance.Coin);

            hero.SetCurrentHp(100);
            run.Input("click ChefCard", "wait 120");
            Assert.Equal((15, 200), (HuangBiSystem.Instance.Coin, hero.AcHp.CurrentHp));
            run.Input("click ChefCard", "wait 120");
            Assert.Equal((15, 200), (HuangBiSystem.Instance.Coin, hero.AcHp.CurrentHp));

            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, 50);
            hero.SetCurrentHp(10);
            run.Input("click ChefCard", "wait 120");
            Assert.Equal((30, 210), (HuangBiSystem.Instance.Coin, hero.AcHp.CurrentHp));
            hero.SetCurrentHp(10);
            run.Input("click ChefCard", "wait 120");
            Assert.Equal((30, 10), (HuangBiSystem.Instance.Coin, hero.AcHp.CurrentHp));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
