using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>
    /// The axe's and the cannon's perks with nodes of their own. Axe_Hj, bought at the item shop with
    /// the axe held, counts the slashes of the next fight (HjCounter) and at the third bursts the
    /// hero's explosion and starts over. The thrown axe bursts along its flight only while Axe_Zlmb is
    /// held. The cannon's burst spares the hero only with Cannon_Fdmj, is critical only with
    /// Cannon_Pyapzz, and sets a hit enemy burning for the Rlx perks' summed seconds.
    /// </summary>
    public class WeaponPerkNodeTests
    {
        static HuangLaoBing Hero => BattleLogic.Instance.HuangLaoBing;

        /// <summary>From the lobby with the weapon of this swapper icon, into the first fight, its grunts stilled.</summary>
        static GameRun ToFight(int weaponIcon, System.Action<GameRun> inLobby = null)
        {
            var run = new GameRun().ToLobby().GruntWaves();
            run.Input("hold A 45", "wait 60", "click WeaponIcon " + weaponIcon, "wait 10");
            inLobby?.Invoke(run);
            run.Input("hold D 200", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 200");
            Game.Tests.Run.RunTests.StillEnemies();
            run.Input("wait 200");
            Assert.True(BattleLogic.Instance.IsCombatStateFighting());
            return run;
        }

        static bool ExplosionSeen(GameRun run, string name, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                run.Input("wait 1");
                if (Object.FindObjectsOfType<Explosion>().Any(e => e.name == name))
                {
                    return true;
                }
            }
            return false;
        }

        static int HjStacks => Hero.AcBuff.TryGetBuff(StaticDataPkBuff.HjCounter, out var buff) ? buff.StackCount : 0;

        [Fact]
        public void AxeHjBoughtAtTheShopBurstsTheHeroAtTheThirdSlash()
        {
            using var run = ToFight(0, lobby =>
            {
                MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, 20);
                var shop = FriendManager.Instance.GetFriend(FriendType.ItemMan);
                shop.TurnOnFriendPawn(Hero.transform.position + new Vector3(3, 0, 0), Quaternion.identity, true, false);
                shop.TurnOnFriendPanel();
                lobby.Input("hold D 36", "wait 60", "click Buy_Axe_Hj", "wait 60", "hold A 36", "wait 30");
                Assert.True(PerkSystem.Instance.HasPerk(StaticDataPkPerk.Axe_Hj));
                shop.TurnOffAll();
            });
            run.Input("J", "wait 60");
            Assert.Equal(1, HjStacks);
            run.Input("J", "wait 60");
            Assert.Equal(2, HjStacks);
            run.Input("J");
            Assert.True(ExplosionSeen(run, "HuangExplosion", 30), "no burst at the third slash");
            run.Input("wait 30");
            Assert.Equal(0, HjStacks);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
