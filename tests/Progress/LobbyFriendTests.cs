/*
 * Two lobby tests drive a GameRun by input strings: the music vendor's own qin hides once the hero
 * arms an unlocked qin, and after a fight the map friend shows only its forest skin.
 */
using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// The music vendor at its lobby socket plays its own qin until the hero holds one; the map friend
    /// comes out after a fight in the look of the level's theme.
    /// </summary>
    public class LobbyFriendTests
    {
        [Fact]
        public void TheMusicVendorPutsItsQinAwayWhenTheHeroHoldsTheQin()
        {
            using var run = new GameRun().ToLobby();
            var qin = Object.FindObjectOfType<FriendPawnMusicMen>().QinWeaponGo;
            // The vendor's qin starts near x = 8, compared to one decimal place.
            Assert.Equal(8, qin.transform.position.x, 1);
            Assert.True(qin.activeSelf);

            // The qin's lock is opened directly, so its icon arms the hero without payment.
            LockSystem.Instance.Unlock(ALRARO.DataStoreLock.GetLock(DataStoreWeapon.GetWeapon("Qin")));
            run.Input("hold A 45", "wait 60", "click WeaponIcon 3", "wait 10");
            Assert.False(qin.activeSelf);
            // Only the last matching SetState line counts, so the swap's state is the one checked.
            Assert.Equal("[log] [Wwise] SetState 2693177681 = 3537977474", run.Log.Last(l => l.Contains("SetState 2693177681")));
        }

        [Fact]
        public void TheMapFriendComesOutInTheLookOfTheLevelsTheme()
        {
            using var run = new GameRun().ToLobby();
            run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 400");
            // Each enemy dies through its own die path, ending the fight without combat input.
            foreach (var enemy in Object.FindObjectsOfType<ActorComponentEnemy>())
            {
                enemy.TriggerEnemyDie();
            }
            run.Input("wait 400");
            var skins = FriendManager.Instance.GetFriend(FriendType.MapMan).GetComponentInChildren<FriendPawnMap>().SimpleSkin.AllSkin;
            // Each skin is judged by its first object; exactly one, Skin_Forest, may be active.
            Assert.Equal(new[] { "Skin_Forest" }, skins.Select(s => s.AllGo[0]).Where(go => go.activeSelf).Select(go => go.name));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
