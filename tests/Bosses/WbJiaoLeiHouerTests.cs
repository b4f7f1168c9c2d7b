using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Bosses
{
    /// <summary>
    /// The challenge heroes Jiao and LeiHouer as enemies, spawned into the Wb challenge node's fight:
    /// their helpers press their buttons and their FSMs turn them into the attacks that hurt the hero.
    /// </summary>
    public class WbJiaoLeiHouerTests
    {
        static (GameRun, ActorComponentEnemy, HuangLaoBing) Spawn(System.Func<StaticDataEnemy> enemy, Vector2 offset)
        {
            // The wave kept to the grunt, stilled: the spawned enemy alone fights the hero.
            var run = new GameRun().ToLobby().GruntWaves();
            Start.Data.DebugStarts["WbChallenge"].DebugStart();
            run.Input("wait 400");
            Game.Tests.Run.RunTests.StillEnemies();
            var hero = BattleLogic.Instance.HuangLaoBing;
            var spawned = EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.Other, enemy(), (Vector2)hero.transform.position + offset, Quaternion.identity, false);
            return (run, spawned, hero);
        }

        static System.Collections.Generic.List<string> Watch(GameRun run, PlayMakerFSM fsm, int frames, System.Func<bool> until)
        {
            var states = new System.Collections.Generic.List<string>();
            for (int i = 0; i < frames && !until(); i++)
            {
                run.Input("wait 1");
                if (states.LastOrDefault() != fsm.ActiveStateName) states.Add(fsm.ActiveStateName);
            }
            return states;
        }

        [Fact]
        public void JiaoJumpsAtTheHeroAndHurtsHim()
        {
            var (run, jiao, hero) = Spawn(() => Start.Prefabs.WbJiao, new Vector2(4, 0));
            using var _ = run;
            var fsm = jiao.GetComponentInChildren<PlayMakerFSM>(true);
            var hp = hero.GetComponent<ActorComponentHp>();
            var full = hp.CurrentHp;
            var states = Watch(run, fsm, 900, () => hp.CurrentHp < full);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
            Assert.Contains("Jump", states);
            Assert.True(hp.CurrentHp < full, string.Join(",", states));
        }

        /// <summary>
        /// Jiao's anti-air: the hero just above it makes it jump before its timer only once it was
        /// hurt; on the ground it does not kick (AllowKick is for the jump).
        /// </summary>
        [Fact]
        public void JiaoJumpsAtTheHeroAboveOnlyAfterBeingHurt()
        {
            var (run, jiao, hero) = Spawn(() => Start.Prefabs.WbJiao, new Vector2(1, 0));
            using var _ = run;
            var fsm = jiao.GetComponentInChildren<PlayMakerFSM>(true);
            Watch(run, fsm, 400, () => fsm.ActiveStateName == "Idle");
            void Above(int frames)
            {
                for (int i = 0; i < frames && fsm.ActiveStateName == "Idle"; i++)
                {
                    hero.transform.position = jiao.transform.position + new Vector3(0.5f, 2.5f);
                    run.Input("wait 1");
                }
            }
            Above(20);
            Assert.Equal("Idle", fsm.ActiveStateName);
            Assert.False(jiao.GetComponentInChildren<WbJiaoHelper>().AllowKick);

            jiao.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(1));
            Above(3);
            Assert.Contains(fsm.ActiveStateName, new[] { "Jump", "Rise" });
            Assert.True(jiao.GetComponentInChildren<WbJiaoHelper>().AllowKick);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        [Fact]
        public void LeiHouersFieldLandsNearTheHeroAndStrikes()
        {
            var (run, lei, hero) = Spawn(() => Start.Prefabs.WbLeiHouer, new Vector2(5, 0));
            using var _ = run;
            // The wave's grunts taken away: LeiHouer alone fights the hero.
            foreach (var grunt in Object.FindObjectsOfType<ActorComponentEnemy>().Where(e => e != lei))
            {
                Object.Destroy(grunt.gameObject);
            }
            var fsm = lei.GetComponentInChildren<PlayMakerFSM>(true);
            // Its helper presses the skill button: the spell flies, lands and strikes (back to Idle).
            Watch(run, fsm, 900, () => fsm.ActiveStateName == "Fly");
            var spell = Object.FindObjectsOfType<Field>().Single(f => f.name.StartsWith("WbLeiHouerSpell"));
            var states = Watch(run, fsm, 300, () => fsm.ActiveStateName == "Idle");
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
            Assert.Equal("Idle", states.Last());
            // Landed near the hero, the field strikes him.
            Assert.True(Mathf.Abs(spell.transform.position.x - hero.transform.position.x) < 1.5f, spell.transform.position + " " + hero.transform.position);
            var hp = hero.GetComponent<ActorComponentHp>();
            var full = hp.CurrentHp;
            run.Input("wait 30");
            Assert.True(hp.CurrentHp < full);
        }

        /// <summary>
        /// LiLaoYi and ShuiMu press their attack on their two-second interval (none before it), and
        /// their sweep or shot hurts the hero.
        /// </summary>
        [Theory]
        [InlineData("WB_LiLaoYi")]
        [InlineData("WB_ShuiMu")]
        public void ChallengerAttacksOnItsIntervalAndHurtsTheHero(string key)
        {
            var (run, enemy, hero) = Spawn(() => key == "WB_LiLaoYi" ? Start.Prefabs.WbLiLaoYi : Start.Prefabs.WbShuiMu, new Vector2(2, 0));
            using var _ = run;
            var fsm = enemy.GetComponentInChildren<PlayMakerFSM>(true);
            var hp = hero.GetComponent<ActorComponentHp>();
            var full = hp.CurrentHp;
            // Born for 3 s, then its interval's first press after 2 s.
            var before = Watch(run, fsm, 290, () => false);
            // An attack is one frame, then a rest.
            Assert.DoesNotContain("Rest", before);
            var states = Watch(run, fsm, 300, () => hp.CurrentHp < full);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
            Assert.Contains("Rest", states);
            Assert.True(hp.CurrentHp < full, string.Join(",", states));
        }
    }
}
