using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Bosses
{
    /// <summary>
    /// DaLeiHou in the Mountain theme's boss node (the start's "debug DaLeiHou"): its helper picks
    /// each move among those whose cooldown is over, its hammer swings until the boss dies, its poop
    /// sticks to its neck, and its death is the bye.
    /// </summary>
    public class DaLeiHouTests
    {
        /// <summary>
        /// Each move, once used, waits out its cooldown before the helper picks it again (resting
        /// between); a slam comes down and rises back to its height. Killed, its hammer is over and
        /// it bids farewell.
        /// </summary>
        [Fact]
        public void MovesWaitTheirCooldownsAndTheDeathIsTheBye()
        {
            using var run = new GameRun().ToLobby();
            var boss = StartFight(run);
            var fsm = boss.GetComponentInChildren<PlayMakerFSM>();
            var states = new System.Collections.Generic.List<(string state, float time)>();
            float lowest = float.MaxValue;
            BulletHammer hammer = null;
            for (int i = 0; i < 1200; i++)
            {
                run.Input("wait 1");
                if (states.Count == 0 || states[^1].state != fsm.ActiveStateName) states.Add((fsm.ActiveStateName, i / 60f));
                if (fsm.ActiveStateName == "Slam") lowest = Mathf.Min(lowest, boss.transform.position.y);
                hammer = hammer ? hammer : Object.FindObjectOfType<BulletHammer>();
            }
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
            // A move once used waits out its cooldown again: slams 3 s apart at least, hammers 6 s.
            foreach (var (move, cooldown) in new[] { ("Slam", 3f), ("Hammer", 6f) })
            {
                var times = states.Where(x => x.state == move).Select(x => x.time).ToArray();
                Assert.True(times.Length >= 2, string.Join(" ", states));
                Assert.All(times.Zip(times.Skip(1), (a, b) => b - a), gap => Assert.True(gap >= cooldown, string.Join(" ", states)));
            }
            // The slam comes down from its height (2.6) and the rise takes it back.
            Assert.Equal(2.6f, boss.transform.position.y, 0.01f);
            Assert.InRange(lowest, 0f, 2.6f - 1f);
            Assert.NotNull(hammer);

            boss.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(boss.GetComponent<ActorComponentHp>().CurrentHp));
            run.Input("wait 300");
            Assert.False(hammer && hammer.gameObject.activeInHierarchy);
            Assert.Contains("[screen] BossDieText0: Victory!", run.Log);
            Assert.True(BattleLogic.Instance.IsCombatWaitForTeleporting());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        /// <summary>The boss node's fight, the hero out of harm's way, its greeting shown.</summary>
        static ActorComponentEnemy StartFight(GameRun run)
        {
            Start.Data.DebugStarts["DaLeiHou"].DebugStart();
            run.Input("wait 10");
            BattleLogic.Instance.HuangLaoBing.GetComponent<ActorComponentHurt>().EnableAllBoxes(false);
            run.Input("wait 390");
            Assert.Contains("[screen] BossEnterText1: enemy_DaLeiHouBoss", run.Log);
            return Object.FindObjectsOfType<ActorComponentEnemy>().Single(e => e.EnemyData.EnemyKey == "DaLeiHouBoss");
        }

        /// <summary>
        /// His poop magic: the poop falling on him sticks to his neck (following his slam) until he
        /// dies; his pelvis, once, throws a poop back up.
        /// </summary>
        [Fact]
        public void PoopSticksToTheNeckUntilTheBossDiesAndThePelvisThrowsOneUp()
        {
            using var run = new GameRun().ToLobby();
            var boss = StartFight(run);
            var (neck, pelvis) = (boss.transform.Find("Neck"), boss.transform.Find("Pelvis"));
            DeathPoop stuck = null;
            bool thrownUp = false, followedSlam = false;
            for (int i = 0; i < 1200 && !(thrownUp && followedSlam); i++)
            {
                run.Input("wait 1");
                stuck = stuck ? stuck : Object.FindObjectsOfType<DeathPoop>().FirstOrDefault(p => p.transform.position == neck.position);
                followedSlam |= stuck && boss.transform.position.y < 2.5f && stuck.transform.position == neck.position;
                thrownUp |= !pelvis.gameObject.activeSelf && Object.FindObjectsOfType<DeathPoop>().Any(p => p.GetComponent<ActorComponentMovement>().Velocity.y > 0);
            }
            Assert.True(followedSlam && thrownUp, $"{followedSlam} {thrownUp}");
            Assert.False(neck.gameObject.activeSelf);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));

            boss.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(boss.GetComponent<ActorComponentHp>().CurrentHp));
            run.Input("wait 120");
            Assert.False(stuck.gameObject.activeInHierarchy);
        }
    }
}
