using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Bosses
{
    public class HorseRiderTests
    {
        static ActorComponentEnemy ToHorseRider(GameRun run)
        {
            Start.Data.DebugStarts["HorseRider"].DebugStart();
            run.Input("wait 300");
            return Object.FindObjectsOfType<ActorComponentEnemy>().Single(e => e.EnemyData.IsBoss);
        }

        /// <summary>A hit on the boss (as a stomp or a shot lands), once.</summary>
        static void StompOnce(GameRun run, ActorComponentEnemy boss)
        {
            int hurts = 0;
            boss.GetComponent<ActorComponentHurt>().OnGetHurt += _ => hurts++;
            boss.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(10));
            run.Input("wait 1");
            Assert.Equal(1, hurts);
            // Out of its way, so that nothing hurts it again.
            BattleLogic.Instance.HuangLaoBing.transform.position = new Vector3(-boss.transform.position.x, 8, 0);
        }

        /// <summary>
        /// The debug start enters the Gobi boss node: the HorseRider greets (the boss panel's hello),
        /// its stick points at the hero; a hurt raises Button1 and its brain stops to react, then runs
        /// again; stomped to death it bids farewell (the bye) and the stage clears.
        /// </summary>
        [Fact]
        public void DebugStartHelloReactAndBye()
        {
            using var run = new GameRun().ToLobby();
            var boss = ToHorseRider(run);
            Assert.Equal(StaticDataPkEnemy.HorseRiderBoss, boss.EnemyData.Id);
            Assert.Equal(MapMainNodeType.Boss, RunManager.Instance.GetCurrentMapNode().MainNodeType);
            Assert.Contains("[screen] BossEnterText1: enemy_HorseRiderBoss", run.Log);
            var pad = boss.GetComponent<ActorComponentGamepad>();
            var controller = boss.GetComponent<HorseRiderBossController>();
            var hero = BattleLogic.Instance.HuangLaoBing.transform;
            Assert.Equal(Mathf.Sign(hero.position.x - controller.Center.position.x), pad.LeftStick.x);
            var fsm = boss.GetComponentInChildren<PlayMakerFSM>();
            Assert.Contains(fsm.ActiveStateName, new[] { "Run", "Jump", "Turn" });

            StompOnce(run, boss);
            run.Input("wait 2");
            Assert.True(pad.Button1);
            Assert.Equal("React", fsm.ActiveStateName);
            run.Input("wait 120");
            Assert.False(pad.Button1);
            Assert.NotEqual("React", fsm.ActiveStateName);

            // Run out past the right side's threshold, facing outward: Button0, a jump back toward the middle.
            hero.position = new Vector3(18, 8, 0);
            boss.GetComponent<ActorComponentMovement>().SetPosition(new Vector2(15, boss.transform.position.y));
            boss.GetComponent<ActorComponentSpineAnimation>().RootMotionFace = 1;
            run.Input("wait 3");
            Assert.Equal("Jump", fsm.ActiveStateName);
            Assert.Equal(-1, boss.GetComponent<ActorComponentSpineAnimation>().RootMotionFace);
            run.Input("wait 20");
            Assert.True(boss.transform.position.x < 14 && boss.transform.position.y > 2, boss.transform.position.ToString());
            Assert.False(pad.Button0);

            Run.RunTests.StompAll(run);
            run.Input("wait 600");
            Assert.Contains(run.Log, l => l.Contains("OnBossBye"));
            Assert.Contains("[screen] BossDieText0: Victory!", run.Log);
            Assert.True(BattleLogic.Instance.IsCombatWaitForTeleporting());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(2)));
        }

        /// <summary>
        /// The controller, its brain stopped: Button0 (jump) only past a side's threshold while the
        /// Spine face looks outward; Button1 stays up for ReactionTime after a hurt, then drops.
        /// </summary>
        [Fact]
        public void ControllerJumpNearTheSidesAndReactionWindow()
        {
            using var run = new GameRun().ToLobby();
            var boss = ToHorseRider(run);
            boss.GetComponentInChildren<PlayMakerFSM>().enabled = false;
            var pad = boss.GetComponent<ActorComponentGamepad>();
            var spine = boss.GetComponent<ActorComponentSpineAnimation>();
            var controller = boss.GetComponent<HorseRiderBossController>();
            BattleLogic.Instance.HuangLaoBing.transform.position = new Vector3(0, 8, 0);

            foreach (var (x, face, jump) in new[] { (16f, 1f, true), (16f, -1f, false), (-16f, -1f, true), (-16f, 1f, false), (6f, 1f, false) })
            {
                boss.GetComponent<ActorComponentMovement>().SetPosition(new Vector2(x, boss.transform.position.y));
                spine.RootMotionFace = face;
                run.Input("wait 1");
                Assert.True(jump == pad.Button0, $"x {x} face {face}: {controller.Center.position} {spine.RootMotionFace}");
            }

            Assert.False(pad.Button1);
            StompOnce(run, boss);
            int frames = 0;
            while (pad.Button1 && frames < 300)
            {
                run.Input("wait 1");
                frames++;
            }
            Assert.InRange(frames, controller.ReactionTime * 60 - 5, controller.ReactionTime * 60 + 15);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(2)));
        }
    }
}
