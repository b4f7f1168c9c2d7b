using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Bosses
{
    public class LongBugTests
    {
        static ActorComponentEnemy StartLongBug(GameRun run)
        {
            Start.Data.DebugStarts["LongBug"].DebugStart();
            run.Input("wait 400");
            return Object.FindObjectsOfType<ActorComponentEnemy>().Single(e => e.EnemyData.IsBoss);
        }

        static ActorComponentEnemy[] Bombers() =>
            Object.FindObjectsOfType<ActorComponentEnemy>().Where(e => e.EnemyData.EnemyKey == "BomberLongBug").ToArray();

        /// <summary>
        /// The debug start enters the Cave's boss node: LongBug greets (the boss panel's hello) and
        /// wanders with a bomber on each body slot but the head and tail; a killed bomber grows back
        /// after SpawnTime; enough damage makes it dash at the hero (then the count starts over); its
        /// death kills the bombers and bids farewell.
        /// </summary>
        [Fact]
        public void DebugStartIntoTheLongBugFight()
        {
            using var run = new GameRun().ToLobby();
            var boss = StartLongBug(run);
            Assert.Equal(MapMainNodeType.Boss, RunManager.Instance.GetCurrentMapNode().MainNodeType);
            Assert.Equal("LongBugBoss", boss.EnemyData.EnemyKey);
            Assert.Contains("[screen] BossEnterText1: enemy_LongBugBoss", run.Log);
            var fsm = boss.GetComponentInChildren<PlayMakerFSM>();
            Assert.StartsWith("Wander", fsm.ActiveStateName);

            var helper = boss.GetComponent<LongBugHelper>();
            var slots = helper.SlotControl.GetSlots();
            Assert.Equal(12, slots.Length);
            var bombers = Bombers();
            Assert.Equal(10, bombers.Length);
            Assert.All(bombers, b => Assert.Contains(slots.Skip(1).Take(10), s => s.position == b.transform.position));

            bombers[0].GetComponent<ActorComponentHp>().HpRunOff(HitHurtEventData.Create().SetDamage(9999, DamageType.Default));
            run.Input("wait 60");
            Assert.Equal(9, Bombers().Length);
            run.Input("wait 300");
            Assert.Equal(10, Bombers().Length);

            boss.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(200));
            Assert.True(helper.ShouldIDash());
            for (int i = 0; i < 40 && fsm.ActiveStateName != "Dash"; i++)
            {
                run.Input("wait 30");
            }
            Assert.Equal("Dash", fsm.ActiveStateName);
            Assert.False(helper.ShouldIDash());

            boss.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(99999));
            run.Input("wait 300");
            Assert.Empty(Bombers());
            Assert.Contains(run.Log, l => l.Contains("OnBossBye"));
            Assert.Contains("[screen] BossDieText0: Victory!", run.Log);
            Assert.True(BattleLogic.Instance.IsCombatWaitForTeleporting());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(2)));
        }

        /// <summary>
        /// The helper's points by side: wandering heads away from its own side of x = 0 and enters at
        /// that side's edge between the heights; the dash enters on the side away from the hero, at
        /// the hero's height, and faces the hero.
        /// </summary>
        [Fact]
        public void WanderAndDashPointsBySide()
        {
            using var run = new GameRun().ToLobby();
            var boss = StartLongBug(run);
            var helper = boss.GetComponent<LongBugHelper>();
            var hero = BattleLogic.Instance.HuangLaoBing.CenterSocket.position;
            foreach (var side in new[] { 1f, -1f })
            {
                boss.GetComponent<ActorComponentMovement>().SetPosition(new Vector2(hero.x + side * 5f, 4f));
                Assert.Equal(side > 0 ? 180f : 0f, helper.GetWanderingRotation());
                var enter = helper.GetWanderingEnterPoint();
                Assert.Equal(side * 12f, enter.x);
                Assert.InRange(enter.y, 3f, 7f);

                var dash = helper.GetDashingEnterPoint();
                Assert.Equal(new Vector2(side * 12f, hero.y), dash);
                var facing = Quaternion.Euler(0, 0, helper.GetDashingRotation()) * Vector3.right;
                Assert.True(Vector3.Dot(facing, (hero - boss.transform.position).normalized) > 0.999f);
            }
        }
    }
}
