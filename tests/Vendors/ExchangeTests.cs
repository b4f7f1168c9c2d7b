using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The exchange: its deck holds only the merge results whose prerequisites the hero holds; a paid
    /// exchange takes the prerequisite and gives the result.
    /// </summary>
    public class ExchangeTests
    {
        [Fact]
        public void AnExchangeTakesThePrerequisiteAndGivesTheMerge()
        {
            using var run = new GameRun().ToLobby();
            var sturdy = DataStorePerk.GetPerk(Start.Data.PerkSturdy);
            var sturdier = DataStorePerk.GetPerk(Start.Data.PerkSturdier);
            Assert.Equal(0, ExchangePanel.GenerateExchangeDeck().Count);
            PerkSystem.Instance.AcquirePerk(sturdy);
            Assert.Equal(1, ExchangePanel.GenerateExchangeDeck().Count);

            TreeTests.Visit(run, FriendType.ExchangeMan, 50);
            Assert.Same(sturdier, Object.FindObjectsOfType<PerkCard>().Single().Perk);
            run.Input("click Buy_" + sturdier.PerkKey, "wait 60");
            Assert.False(PerkSystem.Instance.HasPerk(sturdy));
            Assert.True(PerkSystem.Instance.HasPerk(sturdier));
            Assert.Equal(50 - sturdier.Price, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
