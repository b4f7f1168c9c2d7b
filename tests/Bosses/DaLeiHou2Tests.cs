using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Bosses
{
    /// <summary>
    /// DaLeiHouBoss2 in the second mountain run's boss node (the start's "debug DaLeiHou2"): it guards
    /// until both its guard time is over and the hero is within its reach (DaLeiHouBoss2Waiter), then
    /// leaps at him and calls meteors down where it lands; a hero who keeps away gets them on himself
    /// after the long guard. Its death is the bye.
    /// </summary>
    public class DaLeiHou2Tests
    {
        [Fact]
        public void ItLeapsOnlyOnceTheGuardTimeIsOverAndTheHeroInReachAndItsDeathIsTheBye()
        {
            using var run = new GameRun().ToLobby();
            Start.Data.DebugStarts["DaLeiHou2"].DebugStart();
            run.Input("wait 400");
            Assert.Contains("[screen] BossEnterText1: enemy_DaLeiHouBoss2", run.Log);
            var boss = Object.FindObjectsOfType<ActorComponentEnemy>().Single(e => e.EnemyData.EnemyKey == "DaLeiHouBoss2");
            var fsm = boss.GetComponentInChildren<PlayMakerFSM>();
            var hero = BattleLogic.Instance.HuangLaoBing;
            var hp = hero.GetComponent<ActorComponentHp>();
            int Until(string state)
            {
                int i = 0;
                for (; i < 600 && fsm.ActiveStateName != state; i++) run.Input("wait 1");
                Assert.Equal(state, fsm.ActiveStateName);
                return i;
            }

            // Kept away, the hero gets the meteors on himself at the end of the long guard.
            Assert.True(Mathf.Abs(hero.transform.position.x - boss.transform.position.x) > 5);
            Until("Volley");
            var full = hp.CurrentHp;
            // Within its reach from the guard's start, it leaps once its guard time (2 s) is over.
            Until("Guard");
            Assert.True(hp.CurrentHp < full);
            hero.transform.position = boss.transform.position + new Vector3(-2, 0.3f, 0);
            int guard = Until("Leap");
            Assert.InRange(guard, 115, 300);
            // Leaping at a standing hero, it comes down on him.
            Until("Land");
            Assert.InRange(boss.transform.position.x - hero.transform.position.x, -1f, 1f);

            boss.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(boss.GetComponent<ActorComponentHp>().CurrentHp));
            run.Input("wait 300");
            Assert.Contains("[screen] BossDieText0: Victory!", run.Log);
            Assert.True(BattleLogic.Instance.IsCombatWaitForTeleporting());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
