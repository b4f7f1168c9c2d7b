using System.Linq;
using ALRARO.VeldaRia;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// The weapon swapper, the lobby's main vendor: choosing the bow in its panel arms the hero with it,
    /// the choice is saved, and the next run's fight is fought with it.
    /// </summary>
    public class WeaponSwapTests
    {
        [Fact]
        public void ChoosingAWeaponArmsTheHeroAndIsSaved()
        {
            using var run = new GameRun().ToLobby();
            Assert.Equal("Qiang", InventorySystem.Instance.CurrentWeapon.WeaponKey);

            run.Input("hold A 45", "wait 60", "click WeaponIcon 1", "wait 10");
            Assert.Equal("Bow", InventorySystem.Instance.CurrentWeapon.WeaponKey);
            Assert.Contains("[screen] WeaponName: weapon_Bow", run.Log);

            run.Relaunch().ToLobby().GruntWaves();
            Assert.Equal("Bow", InventorySystem.Instance.CurrentWeapon.WeaponKey);
            // The wave's grunts stand still, shot at from afar.
            run.Input("hold D 200", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 200");
            Game.Tests.Run.RunTests.StillEnemies();
            run.Input("wait 200", "hold D 60");
            run.Input("aim Enemy_DongYu(Clone)", "hold J 40", "wait 2");
            Assert.Single(Object.FindObjectsOfType<Arrow>());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
