using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The donation: a gift he cannot pay is refused; a gift fills the gauge by its coins, and one
    /// that crosses the full mark drops the donation's picks, counts a reward and keeps the rest.
    /// </summary>
    public class DonationTests
    {
        static int Money(int id) => MoneySystem.Instance.GetMoneyAmount(id);

        [Fact]
        public void ADonationFillsTheGaugeAndAFullGaugeDropsItsPicks()
        {
            using var run = new GameRun().ToLobby();
            TreeTests.Visit(run, FriendType.DonationMan, 50);
            run.Input("click Donate100", "wait 120");
            Assert.Equal(50, HuangBiSystem.Instance.Coin);
            Assert.Equal(0, Money(StaticDataPkMoney.DonationProgress));

            run.Input("click Donate10", "wait 300");
            Assert.Equal(40, HuangBiSystem.Instance.Coin);
            Assert.Equal(10, Money(StaticDataPkMoney.DonationProgress));
            Assert.Empty(Object.FindObjectsOfType<PickItem>());

            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, 100);
            int bing = Money(StaticDataPkMoney.Bing);
            run.Input("click Donate100", "wait 400");
            Assert.Equal(0, HuangBiSystem.Instance.Coin);
            Assert.Equal(10, Money(StaticDataPkMoney.DonationProgress));
            Assert.Equal(1, Money(StaticDataPkMoney.DonationRewardCount));
            // The two bing picks dropped: on the ground or already collected.
            Assert.Equal(2, Object.FindObjectsOfType<PickItem>().Count(p => p.Pick.PickKey == "Bing") + Money(StaticDataPkMoney.Bing) - bing);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
