using System.Linq;
using ALRARO.VeldaRia;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// The weapon swapper, the lobby's main vendor: a fresh save holds the bow, a locked weapon is paid
    /// for there; choosing a weapon in its panel arms the hero with it, the choice is saved, and the
    /// next run's fight is fought with it.
    /// </summary>
    public class WeaponSwapTests
    {
        /// <summary>
        /// The bow, the weapon without a lock, is a fresh save's; the spear's lock (its quest met at
        /// progress level 0) takes its one token, then its icon arms the hero. At the last tier each
        /// lock asks its price (Qiang 1, Cannon 5, Axe 5, Qin 7).
        /// </summary>
        [Fact]
        public void AFreshSaveHoldsTheBowAndTheSpearIsPaidForAtTheSwapper()
        {
            using var run = new GameRun().ToLobby();
            var spear = DataStoreWeapon.GetWeapon("Qiang");
            Assert.Equal("Bow", InventorySystem.Instance.CurrentWeapon.WeaponKey);
            run.Input("hold A 45", "wait 60", "click WeaponIcon 4", "click PayToUnlock", "wait 60");
            Assert.Equal("Bow", InventorySystem.Instance.CurrentWeapon.WeaponKey);
            Assert.True(LockSystem.Instance.IsEntityLocked(spear));

            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Token, 1);
            run.Input("click PayToUnlock", "wait 120", "click WeaponIcon 4", "wait 10");
            Assert.False(LockSystem.Instance.IsEntityLocked(spear));
            Assert.Equal(0, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Token));
            Assert.Equal(spear, InventorySystem.Instance.CurrentWeapon);

            ProgressSystem.Instance.Level = 3;
            int seen = run.Log.Count;
            run.Input("hold D 60", "wait 30", "hold A 60", "wait 60");
            Assert.Equal(new[] { 5, 5, 7 }, run.Log.Skip(seen).Where(l => l.StartsWith("[screen] Cost: ")).Select(l => l[15] - '0').OrderBy(c => c));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void ChoosingAWeaponArmsTheHeroAndIsSaved()
        {
            using var run = new GameRun().Holding("Qiang").ToLobby();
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
