using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>
    /// A perk whose runtime logic listens to an event channel and spawns a helper: while the hammer
    /// perk is held, the hero's hurt spins a DaChui around him (for 8 s); once removed, hurt spawns none.
    /// </summary>
    public class PerkHelperTests
    {
        static int Hammers => Object.FindObjectsOfType<DaChui>().Length;

        static void Hurt(HuangLaoBing hero) =>
            hero.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(10));

        [Fact]
        public void HurtSpawnsTheHammerWhileThePerkIsHeld()
        {
            using var run = new GameRun().ToLobby();
            var perk = DataStorePerk.GetPerk(Start.Data.PerkHammer);
            var hero = BattleLogic.Instance.HuangLaoBing;

            PerkSystem.Instance.AcquirePerk(perk);
            Hurt(hero);
            run.Input("wait 1");
            Assert.Equal(1, Hammers);
            Assert.Equal((Vector2)hero.CenterSocket.position, (Vector2)Object.FindObjectsOfType<DaChui>()[0].transform.position);

            // It spins for its 8 s lifetime, then goes back to the pool.
            run.Input("wait 500");
            Assert.Equal(0, Hammers);

            PerkSystem.Instance.RemovePerk(perk);
            run.Input("wait 1");
            var hp = hero.GetComponent<ActorComponentHp>();
            int before = hp.CurrentHp;
            Hurt(hero);
            run.Input("wait 1");
            Assert.True(hp.CurrentHp < before);
            Assert.Equal(0, Hammers);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>The spear's soul-absorbing reload (Qiang_QiangXhzt): a kill refills the qi a volley spent.</summary>
        [Fact]
        public void AKillRefillsTheSpearWithItsReloadPerk()
        {
            using var run = new GameRun().Holding("Qiang").ToLobby();
            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(StaticDataPkPerk.Qiang_QiangXhzt));
            var scarecrow = Game.Tests.Fight.SkillHitTests.AimAtScarecrow(run);
            BattleLogic.Instance.HuangLaoBing.AcBuff.TryGetBuffLogic(StaticDataPkBuff.WeaponQiangReloading, out RlWeaponQiangReloading qi);
            run.Input("J", "wait 30");
            Assert.True(qi.CurrentQi < qi.CurrentMaxQi, "no qi spent");

            scarecrow.TriggerEnemyDie();
            run.Input("wait 1");
            Assert.Equal(qi.CurrentMaxQi, qi.CurrentQi);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
