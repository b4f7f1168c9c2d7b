using System.Linq;
using ALRARO.VeldaRia;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// The weapon swapper: choosing another weapon arms the hero with it and saves the choice. The
    /// swapper stands in a run's stage, not in the lobby: it is placed the way a stage places its
    /// vendors (pawn, then panel).
    /// </summary>
    public class WeaponSwapTests
    {
        [Fact]
        public void ChoosingAWeaponArmsTheHeroAndIsSaved()
        {
            using var run = new GameRun().ToLobby();
            var swapper = FriendManager.Instance.GetFriend(FriendType.WeaponSwapMan);
            swapper.TurnOnFriendPawn(new Vector3(-2, 0, 0), Quaternion.identity, true, false);
            swapper.TurnOnFriendPanel();
            Assert.Equal("Default", InventorySystem.Instance.CurrentWeapon.WeaponKey);

            run.Input("hold A 20", "wait 60", "click WeaponIcon", "wait 10");
            Assert.Equal(Data.Spear, InventorySystem.Instance.CurrentWeapon);
            Assert.Contains("[screen] WeaponName: weapon_Spear", run.Log);

            run.Relaunch().ToLobby();
            Assert.Equal("Spear", InventorySystem.Instance.CurrentWeapon.WeaponKey);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
