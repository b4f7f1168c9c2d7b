/*
 * Puts a run in the lobby with the LbStomp perk and parks the hero 1.6 units above the lone enemy
 * so stomps land. It then checks that stacks drop below the starting 3 and RadishReloading
 * appears. After the long wait, the burst's damage text must be logged and the stack must be back
 * at 3.
 */
using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>LuoBo's stomp perk (LbStomp): each stomp spends a radish stack on a seed that grows into a seeking radish.</summary>
    public class RadishPerkTests
    {
        [Fact]
        public void AStompSpendsARadishWhoseBurstHurtsTheEnemyAndTheStackReloads()
        {
            using var run = new GameRun().ToLobby();
            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(StaticDataPkPerk.LbStomp));
            var hero = BattleLogic.Instance.HuangLaoBing;
            Assert.True(hero.AcBuff.TryGetBuff(StaticDataPkBuff.RadishCount, out var count));
            Assert.Equal(3, count.StackCount);
            // Single throws unless the lobby holds exactly one enemy, so a second enemy fails the
            // test before any stomp.
            var scarecrow = Object.FindObjectsOfType<ActorComponentEnemy>().Single();
            hero.transform.position = scarecrow.transform.position + Vector3.up * 1.6f;
            run.Input("wait 15");
            // The hero is moved 4 units aside before the checks, so the reload wait that follows
            // runs away from the enemy.
            hero.transform.position = scarecrow.transform.position + Vector3.left * 4;
            Assert.True(count.StackCount < 3);
            Assert.True(hero.AcBuff.HasBuff(StaticDataPkBuff.RadishReloading));
            run.Input("wait 400");
            // The burst hurts for the radish damage, 300.
            Assert.Contains("[screen] Text: 3.<size=70%>0", run.Log);
            Assert.Equal(3, count.StackCount);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
