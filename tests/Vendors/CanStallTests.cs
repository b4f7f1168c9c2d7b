using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The can stall deals three cans; the dearest stays unbought, the cheapest fills the first can slot
    /// (the HUD's can widget shows its icon); the lobby refuses its key.
    /// </summary>
    public class CanStallTests
    {
        [Fact]
        public void ABoughtCanFillsItsSlotAndTheLobbyKeepsIt()
        {
            using var run = new GameRun().ToLobby();
            // A draw whose dearest can costs more than the cheapest.
            UnityEngine.Random.InitState(3);
            var slots = InventorySystem.Instance.CanSlots;
            TreeTests.Visit(run, FriendType.CanStallMan, 0);
            // Three of the cans; coins enough for the cheapest only.
            var dealt = Object.FindObjectsOfType<PerkCard>().Select(c => c.Perk).OrderBy(p => p.Price).ToList();
            Assert.Equal(3, dealt.Select(p => p.PerkKey).Distinct().Count());
            Assert.All(dealt, p => Assert.Equal(PerkType.Can, p.Type));
            var cheap = dealt.First();
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, cheap.Price);

            run.Input("click Buy_" + dealt.Last().PerkKey, "wait 60");
            Assert.True(slots.IsEmpty(0));
            run.Input("click Buy_" + cheap.PerkKey, "wait 60");
            Assert.Equal(0, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi));
            Assert.Equal(cheap.PerkKey, slots.GetAt(0).StaticData.PerkKey);
            var icon = Object.FindObjectOfType<CanWidget>().SlotContainer.GetChild(0).Find("Icon");
            Assert.True(icon.gameObject.activeSelf);

            // Its key in the lobby: refused, the can kept.
            run.Input("1", "wait 60");
            Assert.False(slots.IsEmpty(0));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
