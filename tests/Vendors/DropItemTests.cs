using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The item shop's inventory row: a bought item shows in it; dropped, the item's perk and slot
    /// are gone and its price comes off the shame meter.
    /// </summary>
    public class DropItemTests
    {
        [Fact]
        public void ADroppedItemLeavesItsSlotAndLowersTheShame()
        {
            using var run = new GameRun().ToLobby();
            var jiong = JiongSystem.Instance;
            TreeTests.Visit(run, FriendType.ItemMan, 100);
            var perk = Object.FindObjectsOfType<PerkCard>().First(c => c.Perk.Price < 100).Perk;
            run.Input("click Buy_" + perk.PerkKey, "wait 60");
            Assert.Same(perk, Object.FindObjectsOfType<InventoryItem>().Single().Perk);

            jiong.ChangeJiongManually(60);
            run.Input("click Drop", "wait 60");
            Assert.False(PerkSystem.Instance.HasPerk(perk));
            Assert.Equal(0, InventorySystem.Instance.ItemSlots.Capacity - InventorySystem.Instance.ItemSlots.GetEmptySlotCount());
            Assert.Empty(Object.FindObjectsOfType<InventoryItem>());
            Assert.Equal(60 - perk.Price, jiong.CurrentJiongPoint);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
