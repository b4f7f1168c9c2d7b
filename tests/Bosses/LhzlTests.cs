using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Bosses
{
    /// <summary>
    /// Lhzl's boss in its theme's boss node (the start's "debug Lhzl"): its cross of rays turned so
    /// that one points at the hero, a laser along each that warns before it hurts, taken away at
    /// the end of the attack, then a beam from its head at the hero that warns before it hurts; all
    /// gone with the boss at its bye.
    /// </summary>
    public class LhzlTests
    {
        [Fact]
        public void TheLaserAtTheHeroWarnsThenHurtsAndGoesWithTheBoss()
        {
            using var run = new GameRun().ToLobby();
            Start.Data.DebugStarts["Lhzl"].DebugStart();
            run.Input("wait 400");
            var boss = Object.FindObjectsOfType<ActorComponentEnemy>().Single(e => e.EnemyData.EnemyKey == "LhzlBoss");
            var fsm = boss.GetComponentInChildren<PlayMakerFSM>();
            var hero = BattleLogic.Instance.HuangLaoBing;
            var hp = hero.GetComponent<ActorComponentHp>();
            for (int i = 0; i < 300 && fsm.ActiveStateName != "Fire"; i++) run.Input("wait 1");
            Assert.Equal("Fire", fsm.ActiveStateName);
            var lasers = Object.FindObjectsOfType<Field>().Where(f => f.name.StartsWith("LhzlLaser")).ToArray();
            Assert.Equal(4, lasers.Length);
            // One laser points at the hero.
            var toHero = ((Vector2)hero.transform.position - (Vector2)boss.transform.position).normalized;
            Assert.Contains(lasers, l => Vector2.Dot(l.transform.right, toHero) > 0.99f);

            // Warning for its first second: the hero standing in its line is not hurt yet; then he is.
            var full = hp.CurrentHp;
            run.Input("wait 50");
            Assert.Equal(full, hp.CurrentHp);
            run.Input("wait 60");
            Assert.True(hp.CurrentHp < full);

            // The attack's end takes them away; the next comes.
            for (int i = 0; i < 300 && fsm.ActiveStateName != "Stop"; i++) run.Input("wait 1");
            run.Input("wait 30");
            Assert.DoesNotContain(lasers, l => l.gameObject.activeInHierarchy);

            // Then the beam from its head along the ray at the hero: warning for a second, then hurting.
            for (int i = 0; i < 300 && fsm.ActiveStateName != "Beam"; i++) run.Input("wait 1");
            run.Input("wait 2");
            var beam = Assert.Single(Object.FindObjectsOfType<Laser>());
            Assert.True(Vector2.Dot(beam.transform.right, toHero) > 0.99f);
            full = hp.CurrentHp;
            run.Input("wait 50");
            Assert.Equal(full, hp.CurrentHp);
            run.Input("wait 30");
            Assert.True(hp.CurrentHp < full);
            for (int i = 0; i < 300 && fsm.ActiveStateName != "Fire"; i++) run.Input("wait 1");
            run.Input("wait 10");
            lasers = Object.FindObjectsOfType<Field>().Where(f => f.name.StartsWith("LhzlLaser")).ToArray();
            Assert.Equal(4, lasers.Length);

            boss.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(boss.GetComponent<ActorComponentHp>().CurrentHp));
            run.Input("wait 300");
            Assert.DoesNotContain(lasers, l => l.gameObject.activeInHierarchy);
            Assert.Contains("[screen] BossDieText0: Victory!", run.Log);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
