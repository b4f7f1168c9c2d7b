using System.Linq;
using ALRARO.VeldaRia;
using Start;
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

            run.Input("hold D 45", "wait 60", "click IconControl", "wait 10");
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
    }
}
