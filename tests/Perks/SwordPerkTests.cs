using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>
    /// The Jieyin swords in the run's first fight: the sword perk (JyCurseAndAlphaStrike) loads three
    /// swords into the ring of its buff around the hero; the hat throw alpha-strikes them, they fly at
    /// the aim, home on a grunt and hurt it (300 a sword), and the buff is spent. Removing the perk
    /// takes its stacks back: the ring is gone and the hat sends nothing. The kill perk loads one sword
    /// for each enemy that dies while it is held, none once it is removed.
    /// </summary>
    public class SwordPerkTests
    {
        const string SwordHit = "[screen] Text: 3.<size=70%>0";

        static int ActiveSwords => Object.FindObjectsOfType<Sword>().Length;

        static int Stacks(HuangLaoBing hero) =>
            hero.AcBuff.TryGetBuff(StaticDataPkBuff.JieyinSword, out var buff) ? buff.StackCount : 0;

        static GameRun ToFight(bool still = true)
        {
            var run = new GameRun().ToLobby().GruntWaves();
            run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 400");
            Assert.True(BattleLogic.Instance.IsCombatStateFighting());
            if (still)
            {
                Game.Tests.Run.RunTests.StillEnemies();
            }
            return run;
        }

        [Fact]
        public void TheSwordPerkLoadsSwordsThatTheHatThrowSendsIntoAGrunt()
        {
            using var run = ToFight();
            var hero = BattleLogic.Instance.HuangLaoBing;
            var perk = DataStorePerk.GetPerk(Start.Data.PerkSword);
            var grunt = Object.FindObjectsOfType<ActorComponentEnemy>().OrderBy(e => e.transform.position.x).First();
            var hp = grunt.GetComponent<ActorComponentHp>();
            // Tough enough to outlive the hat (250) and the swords (300 each).
            hp.ManuallySetCurrentHp(5000);
            hero.transform.position = grunt.transform.position + new Vector3(-5, 0, 0);
            run.Input("wait 20");

            PerkSystem.Instance.AcquirePerk(perk);
            run.Input("wait 30");
            Assert.Equal(3, ActiveSwords);
            Assert.Equal(3, Stacks(hero));
            Vector2 center = hero.AcBase.EffectSocket.position;
            Assert.All(Object.FindObjectsOfType<Sword>(), s => Assert.Equal(2f, Vector2.Distance(s.transform.position, center), 1));

            var hitGrunt = 0;
            foreach (var sword in Object.FindObjectsOfType<Sword>())
            {
                sword.OnSwordHit.AddListener(() => hitGrunt += sword.HitActor.gameObject == grunt.gameObject ? 1 : 0);
            }
            InputFeed.MoveMouse(CameraManager.Instance.MainCam.WorldToScreenPoint(grunt.transform.position));
            int before = hp.CurrentHp;
            run.Input("L", "wait 400");
            Assert.False(hero.AcBuff.HasBuff(StaticDataPkBuff.JieyinSword));
            Assert.True(hitGrunt >= 1, "no sword hit the grunt");
            Assert.True(hp.CurrentHp <= before - 300 * hitGrunt, "hp " + hp.CurrentHp);
            // Each sword goes back to the pool a second after its hit (or after its 4 s of flight).
            Assert.Equal(0, ActiveSwords);

            PerkSystem.Instance.RemovePerk(perk);
            Assert.False(PerkSystem.Instance.HasPerk(StaticDataPkPerk.JyCurseAndAlphaStrike));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void RemovingTheSwordPerkTakesTheRingAway()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            var perk = DataStorePerk.GetPerk(Start.Data.PerkSword);
            PerkSystem.Instance.AcquirePerk(perk);
            run.Input("wait 10");
            Assert.Equal(3, Stacks(hero));

            PerkSystem.Instance.RemovePerk(perk);
            run.Input("wait 2");
            Assert.False(hero.AcBuff.HasBuff(StaticDataPkBuff.JieyinSword));
            Assert.Empty(Object.FindObjectsOfType<RlSwordController>());
            int hits = run.Log.Count(l => l == SwordHit);
            Fight.SkillHitTests.AimAtScarecrow(run);
            run.Input("L", "wait 120");
            Assert.Equal(hits, run.Log.Count(l => l == SwordHit));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void EachKillLoadsOneSwordWhileTheKillPerkIsHeld()
        {
            using var run = ToFight(false);
            var hero = BattleLogic.Instance.HuangLaoBing;
            var perk = DataStorePerk.GetPerk(Start.Data.PerkKillSword);
            var grunts = Object.FindObjectsOfType<ActorComponentEnemy>();
            // Apart, so the stomp and the sword it loads kill one at a time.
            grunts[1].transform.position += new Vector3(-10, 0, 0);
            int died = 0;
            EventChannelBus.Lib.OnEnemyDied.AddListener(_ => died++);
            PerkSystem.Instance.AcquirePerk(perk);
            run.Input("wait 2");
            Assert.Equal(0, Stacks(hero));

            for (int i = 0; i < 100 && grunts[0]; i++)
            {
                hero.transform.position = grunts[0].transform.position + Vector3.up * 2.5f;
                run.Input("wait 5");
            }
            Assert.Equal(1, died);
            Assert.Equal(1, Stacks(hero));
            Assert.Equal(1, ActiveSwords);

            // The perk's logic goes at the frame's end (a deferred Destroy).
            PerkSystem.Instance.RemovePerk(perk);
            run.Input("wait 1");
            grunts[1].ForceRunDieLogic();
            run.Input("wait 30");
            Assert.Equal(2, died);
            Assert.Equal(1, Stacks(hero));
            Assert.Equal(1, ActiveSwords);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
