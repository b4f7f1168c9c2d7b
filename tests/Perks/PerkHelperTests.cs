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
    }
}
