using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// The execute moment on the lobby's scarecrow: a spear volley opens its execute window, E leaps at
    /// it in slow motion and breaks its lock; then hits take its hp, it dies (OnEnemyDied) and the
    /// lobby puts up a new one two seconds later.
    /// </summary>
    public class ExecuteTests
    {
        [Fact]
        public void ExecuteInSlowMotionBreaksTheLockThenHitsKillTheScarecrow()
        {
            using var run = new GameRun().Holding("Qiang").ToLobby();
            int died = 0;
            EventChannelBus.Lib.OnEnemyDied.AddListener(_ => died++);
            var scarecrow = SkillHitTests.AimAtScarecrow(run);
            var stagger = scarecrow.GetComponent<ActorComponentNanShou>();

            run.Input("J", "wait 60");
            Assert.True(stagger.IsNanShou, "no execute window");
            run.Input("E", "wait 10");
            Assert.Equal(0.2f, WbtTree.GeneralScale);
            run.Input("wait 60");
            Assert.Equal(1f, WbtTree.GeneralScale);
            Assert.Equal(0, stagger.CurrentLockCount);
            Assert.Contains("[screen] CountText: 1 Combo", run.Log);
            Assert.Equal(0, died);

            SkillHitTests.AimAtScarecrow(run);
            for (int i = 0; i < 6 && scarecrow; i++)
            {
                run.Input("J", "wait 70");
            }
            Assert.False(scarecrow, "the scarecrow lives");
            Assert.Equal(1, died);
            run.Input("wait 120");
            Assert.Single(Object.FindObjectsOfType<ActorComponentEnemy>());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
