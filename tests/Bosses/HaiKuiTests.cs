using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Bosses
{
    /// <summary>
    /// HaiKui in the sea theme's boss node (the start's "debug HaiKui"): it sends out a HaiKuiM
    /// every few seconds, a HaiKuiM splits into two HaiKuiS at its death, and the boss's death is
    /// the bye, its young left to fall.
    /// </summary>
    public class HaiKuiTests
    {
        static ActorComponentEnemy[] Live(string key) => Object.FindObjectsOfType<ActorComponentEnemy>()
            .Where(e => e.EnemyData.EnemyKey == key && e.GetComponent<ActorComponentHp>().CurrentHp > 0).ToArray();

        static void Kill(GameRun run, ActorComponentEnemy enemy)
        {
            enemy.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(enemy.GetComponent<ActorComponentHp>().CurrentHp));
            run.Input("wait 120");
        }

        [Fact]
        public void TheYoungSplitsInTwoAndTheBossDeathIsTheBye()
        {
            using var run = new GameRun().ToLobby();
            Start.Data.DebugStarts["HaiKui"].DebugStart();
            run.Input("wait 10");
            BattleLogic.Instance.HuangLaoBing.GetComponent<ActorComponentHurt>().EnableAllBoxes(false);
            run.Input("wait 390");
            var boss = Live("HaiKuiBoss").Single();
            for (int i = 0; i < 300 && Live("HaiKuiM").Length == 0; i++) run.Input("wait 1");
            var young = Assert.Single(Live("HaiKuiM"));
            // Born (3 s), it fights.
            run.Input("wait 200");

            Kill(run, young);
            Assert.Equal(2, Live("HaiKuiS").Length);
            Assert.DoesNotContain(young, Live("HaiKuiM"));

            Kill(run, boss);
            Assert.Contains("[screen] BossDieText0: Victory!", run.Log);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
