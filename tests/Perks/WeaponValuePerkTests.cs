using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>
    /// The weapon perks whose weapon code reads their logic's value: with Rts100_LongHighLight a shot
    /// held past the bow's usual critical window is still critical (Perfect!), Bow_Rhbdwms raises the
    /// critical arrow's damage, Rts_TripleReverseDivided looses three arrows a shot; the cannon's
    /// special shell scatters its debris, three more with Cannon_Jxddxc; every value perk of a weapon
    /// held, its skills run without a missing key.
    /// </summary>
    public class WeaponValuePerkTests
    {
        static HuangLaoBing Hero => BattleLogic.Instance.HuangLaoBing;

        static void Acquire(params int[] ids)
        {
            foreach (var id in ids)
            {
                PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(id));
            }
        }

        [Fact]
        public void BowPerksLengthenTheCriticalWindowRaiseItsDamageAndLooseThreeArrows()
        {
            using var run = Game.Tests.Fight.WeaponTests.Equip("Bow");
            // Held 40 frames: charged at 30, the usual window (6 frames) gone at release.
            run.Input("hold J 40", "wait 2");
            Assert.Single(Object.FindObjectsOfType<Arrow>());
            run.Input("wait 60");
            Assert.DoesNotContain("[screen] BubbleText(Clone): Perfect!", run.Log);

            Acquire(StaticDataPkPerk.Rts100_LongHighLight, StaticDataPkPerk.Bow_Rhbdwms, StaticDataPkPerk.Rts_TripleReverseDivided);
            run.Input("hold J 40", "wait 2");
            Assert.Equal(3, Object.FindObjectsOfType<Arrow>().Length);
            run.Input("wait 60");
            System.Console.WriteLine(string.Join("\n", run.Log.Where(l => l.StartsWith("[screen]"))));
            Assert.Contains("[screen] BubbleText(Clone): Perfect!", run.Log);
            // 1100 at full speed, critical 1.2 + 0.3.
            Assert.Contains("[screen] Text: 16.<size=70%>5<size=120%>!", run.Log);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        /// <summary>The debris the pool holds, flying or put back (it breaks on the scarecrow at once).</summary>
        static int Debris
        {
            get
            {
                var prefab = Resources.Load<RlSkill_CannoShoot>("RuntimeLogicSkill/RuntimeLogicSkill_CannonShootShellAdv").DefaultCreateLogic
                    .CreateList[0].SpellPrefab.GetComponent<BulletShellAdv>().DebrisCreateLogic.CreateList[0].SpellPrefab;
                return Object.FindObjectsOfType<Bullet>(true).Count(b => b.name == prefab.name && b.gameObject != prefab);
            }
        }

        [Fact]
        public void TheCannonsSpecialShellScattersItsDebrisThreeMoreWithJxddxc()
        {
            using var run = Game.Tests.Fight.WeaponTests.Equip("Cannon");
            run.Input("K", "wait 60");
            Assert.Equal(3, Debris);
            run.Input("wait 200");

            Acquire(StaticDataPkPerk.Cannon_Jxddxc);
            run.Input("K", "wait 60");
            Assert.Equal(6, Debris);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        [Theory]
        [InlineData("Bow", "hold J 40")]
        [InlineData("Axe", "J")]
        [InlineData("Cannon", "J")]
        [InlineData("Qiang", "J")]
        [InlineData("Qin", "J")]
        public void EveryValuePerkOfTheHeldWeaponIsReadWithoutAMissingKey(string weapon, string shot)
        {
            using var run = Game.Tests.Fight.WeaponTests.Equip(weapon);
            var held = DataStoreWeapon.GetWeapon(weapon);
            foreach (var perk in DataStorePerk.AllPerks.Where(p => p.BelongsToWeapon == held && p.RuntimeLogic
                && (p.RuntimeLogic.GetComponent<RlMultiFloat>() || p.RuntimeLogic.GetComponent<RlSimpleFloat>() || p.RuntimeLogic.GetComponent<RlSimpleInt>())))
            {
                PerkSystem.Instance.AcquirePerk(perk);
            }
            for (int i = 0; i < 3; i++)
            {
                run.Input(shot, "wait 60", "K", "wait 60");
            }
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
