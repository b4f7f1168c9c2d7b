using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// The costume vendor: picking an open costume puts it in the first persona slot, swaps the
    /// costumes' perks on the hero and is written with the next save.
    /// </summary>
    public class CosplayTests
    {
        [Fact]
        public void PickingACostumeWearsItAndSwapsItsPerk()
        {
            using var run = new GameRun().ToLobby();
            var inventory = InventorySystem.Instance;
            Assert.Equal("Hp", inventory.PersonaSlots[0].Costume.CostumeKey);

            run.Input("hold D 45", "wait 60");
            LockSystem.Instance.Unlock(DataStoreLock.GetLock(Data.CostumeExecute));
            Object.FindObjectOfType<CosplayPanel>().SelectCostumeManually(Data.CostumeExecute);
            run.Input("wait 10");
            Assert.Equal(Data.CostumeExecute, inventory.PersonaSlots[0].Costume);
            Assert.True(PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_Execute_1));
            Assert.False(PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_Hp_1));
            Assert.Contains("[screen] TitleControl: costume_Execute", run.Log);

            HySaveSystem.Instance.SaveCurrentData();
            run.Relaunch().ToLobby();
            Assert.Equal("Execute", InventorySystem.Instance.PersonaSlots[0].Costume.CostumeKey);
            Assert.True(PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_Execute_1));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>
        /// The locked DongYu costume: unlocking is refused without its two tokens, then paid (the
        /// costume worn, its first level's perk on the hero); an upgrade costs a token a level and
        /// swaps the worn costume's perk for the next level's.
        /// </summary>
        [Fact]
        public void ALockedCostumeIsUnlockedAndUpgradedWithTokens()
        {
            using var run = new GameRun().ToLobby();
            int Tokens() => MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Token);
            run.Input("hold D 45", "wait 60", "click IconControl 2", "wait 10", "click UnlockButton", "wait 60");
            Assert.True(LockSystem.Instance.IsEntityLocked(Data.CostumeDongYu));
            Assert.Contains(Object.FindObjectsOfType<BubbleItem>(), b => b.Tmp.text.Length > 0);

            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Token, 3);
            run.Input("click UnlockButton", "wait 120");
            Assert.False(LockSystem.Instance.IsEntityLocked(Data.CostumeDongYu));
            Assert.Equal(1, Tokens());
            Assert.Equal(Data.CostumeDongYu, InventorySystem.Instance.PersonaSlots[0].Costume);
            Assert.True(PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_DongYu_1));

            run.Input("click UpgradeButton", "wait 120");
            Assert.Equal(1, InventorySystem.Instance.GetCostumeLevel(Data.CostumeDongYu));
            Assert.Equal(0, Tokens());
            Assert.True(PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_DongYu_2));
            Assert.False(PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_DongYu_1));
            run.Input("click UpgradeButton", "wait 120");
            Assert.Equal(1, InventorySystem.Instance.GetCostumeLevel(Data.CostumeDongYu));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
