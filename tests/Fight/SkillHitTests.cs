using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// The spear's shot (J) in the lobby: its bullet flies at the aim, hits the scarecrow, the damage
    /// number pops up and the stagger fills; the scarecrow's lock keeps its hp until it is executed.
    /// </summary>
    public class SkillHitTests
    {
        internal static ActorComponentEnemy AimAtScarecrow(GameRun run, float heroX = 3.5f)
        {
            var scarecrow = Object.FindObjectsOfType<ActorComponentEnemy>().Single();
            BattleLogic.Instance.HuangLaoBing.transform.position = new Vector3(heroX, 0.5f, 0);
            InputFeed.MoveMouse(CameraManager.Instance.MainCam.WorldToScreenPoint(scarecrow.transform.position));
            run.Input("wait 30");
            return scarecrow;
        }

        [Fact]
        public void SpearShotHitsTheScarecrowAndPopsUpItsDamage()
        {
            using var run = new GameRun().ToLobby();
            var scarecrow = AimAtScarecrow(run);
            var stagger = scarecrow.GetComponent<ActorComponentNanShou>();

            run.Input("J", "wait 60");

            Assert.Contains("[screen] Text: 3.<size=70%>0", run.Log);
            Assert.True(stagger.CurrentNp > 0, "no stagger");
            Assert.False(stagger.IsNanShou);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        [Fact]
        public void SecondHitOpensTheExecuteWindowWhileTheLockKeepsTheHp()
        {
            using var run = new GameRun().ToLobby();
            var scarecrow = AimAtScarecrow(run);
            var stagger = scarecrow.GetComponent<ActorComponentNanShou>();
            var hp = scarecrow.GetComponent<ActorComponentHp>();

            run.Input("J", "wait 70", "J", "wait 40");
            Assert.Equal(2, run.Log.Count(l => l.StartsWith("[screen] Text: ")));

            Assert.True(stagger.IsNanShou, "no execute window at np " + stagger.CurrentNp);
            Assert.Equal(1000, hp.CurrentHp);
            Assert.True(hp.LockHpByExecution);
        }
    }
}
