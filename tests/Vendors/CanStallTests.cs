using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The can stall deals the cans; the dear one stays unbought, the cola fills the first can slot
    /// (the HUD's can widget shows its icon); the lobby refuses its key.
    /// </summary>
    public class CanStallTests
    {
        [Fact]
        public void ABoughtCanFillsItsSlotAndTheLobbyKeepsIt()
        {
            using var run = new GameRun().ToLobby();
            var slots = InventorySystem.Instance.CanSlots;
            TreeTests.Visit(run, FriendType.CanStallMan, 10);
            var dealt = Object.FindObjectsOfType<PerkCard>().Select(c => c.Perk.PerkKey).ToList();
            Assert.Contains("Can_Jyzh", dealt);
            Assert.Contains("Can_Djjzh", dealt);

            run.Input("click Buy_Can_Djjzh", "wait 60");
            Assert.True(slots.IsEmpty(0));
            run.Input("click Buy_Can_Jyzh", "wait 60");
            Assert.Equal(0, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi));
            Assert.Equal("Can_Jyzh", slots.GetAt(0).StaticData.PerkKey);
            var icon = Object.FindObjectOfType<CanWidget>().SlotContainer.GetChild(0).Find("Icon");
            Assert.True(icon.gameObject.activeSelf);

            // Its key in the lobby: refused, the can kept.
            run.Input("1", "wait 60");
            Assert.False(slots.IsEmpty(0));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
