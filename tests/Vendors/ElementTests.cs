using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The element vendor: its deck holds the elements the hero's perks belong to (none without the
    /// Uni_Lj item); a paid upgrade raises the element's level and its damage attribute; past the top
    /// level it stays at the top value.
    /// </summary>
    public class ElementTests
    {
        static int Lightning => AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageLightning).GetModifiedValue();

        [Fact]
        public void APaidUpgradeRaisesTheElementsDamage()
        {
            using var run = new GameRun().ToLobby();
            Assert.Equal(0, ElementPanel.GenerateUpgradeDeck().Count);
            Assert.Equal(100, Lightning);
            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(StaticDataPkPerk.Uni_Lj));
            Assert.Equal(1, ElementPanel.GenerateUpgradeDeck().Count);

            TreeTests.Visit(run, FriendType.ElementMan, 30);
            run.Input("click Buy_Lightning", "wait 60");
            Assert.Equal(10, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi));
            Assert.Equal(200, Lightning);

            var element = ElementSystem.Instance.AllElements.Single();
            ElementSystem.Instance.AlterLevel(element, 5);
            Assert.Equal(300, Lightning);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
