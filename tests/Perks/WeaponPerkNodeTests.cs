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
    /// Cannon_Pyapzz, and sets a hit enemy burning (Ignition) for the Rlx perks' summed seconds.
    /// </summary>
    public class WeaponPerkNodeTests
    {
        static HuangLaoBing Hero => BattleLogic.Instance.HuangLaoBing;

        /// <summary>From the lobby with the weapon of this swapper icon, into the first fight, its grunts stilled.</summary>
        static GameRun ToFight(int weaponIcon, System.Action<GameRun> inLobby = null)
        {
            var run = new GameRun().ToLobby().GruntWaves();
            // The axe and the cannon stand behind their weapon locks (Weapon_3_Axe, Weapon_2_Cannon).
            foreach (var key in new[] { "Axe", "Cannon" })
            {
                LockSystem.Instance.Unlock(ALRARO.DataStoreLock.GetLock(DataStoreWeapon.GetWeapon(key)));
            }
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
                // Seeded as the shop opens, its three cards hold Axe_Hj among the weapon and universal items.
                UnityEngine.Random.InitState(3);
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

        [Fact]
        public void TheThrownAxeBurstsAlongItsFlightOnlyWhileAxeZlmbIsHeld()
        {
            using var run = new GameRun().Holding("Axe").ToLobby();
            Game.Tests.Fight.SkillHitTests.AimAtScarecrow(run);
            run.Input("K");
            Assert.False(ExplosionSeen(run, "ExplosionZlmb", 50), "a burst without the perk");
            run.Input("K", "wait 120");

            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(StaticDataPkPerk.Axe_Zlmb));
            run.Input("K");
            Assert.True(ExplosionSeen(run, "ExplosionZlmb", 50), "no burst with the perk");
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>The create logic of the cannon shell's burst.</summary>
        static CreateLogic ShellBurst => Resources.Load<RlSkill_CannoShoot>("RuntimeLogicSkill/RuntimeLogicSkill_CannonShootShellNormal")
            .DefaultCreateLogic.CreateList[0].SpellPrefab.GetComponent<BulletShell>().ExplosionCreateLogic;

        /// <summary>The cannon shell's burst, set off at this point (owned by the hero's weapon, as the shell is his).</summary>
        static void Burst(Vector3 at) => ShellBurst.Run(Hero.HandleWeapon.CurrentWeaponCommon.GetComponent<ActorComponentBase>(), at, Vector2.right);

        [Fact]
        public void TheCannonsBurstSparesTheHeroOnlyWithCannonFdmj()
        {
            using var run = new GameRun().ToLobby();
            var perk = DataStorePerk.GetPerk(StaticDataPkPerk.Cannon_Fdmj);
            PerkSystem.Instance.AcquirePerk(perk);
            int hp = Hero.AcHp.CurrentHp;
            Burst(Hero.CenterPosition);
            run.Input("wait 10");
            Assert.Equal(hp, Hero.AcHp.CurrentHp);

            PerkSystem.Instance.RemovePerk(perk);
            Burst(Hero.CenterPosition);
            run.Input("wait 10");
            Assert.True(Hero.AcHp.CurrentHp < hp, "the burst spared the hero without the perk");
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        static string[] Texts(GameRun run) => run.Log.Where(l => l.StartsWith("[screen] Text: ")).Select(l => l.Substring(15)).ToArray();

        [Fact]
        public void TheCannonsBurstIsCriticalWithPyapzzAndBurnsForTheRlxPerksSummedSeconds()
        {
            using var run = new GameRun().Holding("Cannon").ToLobby();
            var scarecrow = Game.Tests.Fight.SkillHitTests.AimAtScarecrow(run);
            var buffs = scarecrow.GetComponent<ActorComponentBuff>();
            // The shell (500) and its burst (100), as damage shown over the scarecrow.
            run.Input("J", "wait 60");
            Assert.Contains("1.<size=70%>0", Texts(run));
            Assert.DoesNotContain(Texts(run), t => t.EndsWith("!"));
            Assert.False(buffs.HasBuff(StaticDataPkBuff.Ignition));

            foreach (var id in new[] { StaticDataPkPerk.Cannon_Pyapzz, StaticDataPkPerk.Cannon_Rlxs, StaticDataPkPerk.Cannon_Rlxx })
            {
                PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(id));
            }
            // Every burst critical (the perk's rate is a fifth).
            ShellBurst.CreateList[0].SpellPrefab.GetComponent<RlPyapzz>().CriticalRate = 1;
            run.Input("wait 120");
            // Back where he stood before the kick.
            Game.Tests.Fight.SkillHitTests.AimAtScarecrow(run);
            run.Input("J", "wait 40");
            Assert.Contains("1.<size=70%>5<size=120%>!", Texts(run));
            Assert.True(buffs.TryGetBuff(StaticDataPkBuff.Ignition, out var burning));
            Assert.Equal(5f, burning.LifeTime);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
