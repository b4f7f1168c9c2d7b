/*
 * Enters the strange adventure by debug command, clears it by killing every enemy, checks that the
 * clear drops exactly a big bing and a lucky bag, then walks the hero onto the big bing and checks
 * the bing amount and its HUD line.
 */
using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Picks
{
    /// <summary>
    /// A strange adventure's pick: its clear drops the adventure's big bing and a lucky bag, which the hero walks over for five bing.
    /// </summary>
    public class AdventurePickTests
    {
        [Fact]
        public void TheStrangeAdventuresClearDropsABigBingWorthFive()
        {
            using var run = new GameRun().ToLobby();
            run.Input("debug Strange", "wait 450");
            // No picks exist before the clear, so any found later came from it.
            Assert.Empty(Object.FindObjectsOfType<PickItem>());
            foreach (var enemy in Object.FindObjectsOfType<ActorComponentEnemy>())
            {
                enemy.TriggerEnemyDie();
            }
            run.Input("wait 200");
            var picks = Object.FindObjectsOfType<PickItem>();
            // Sorting the keys makes the check ignore drop order.
            Assert.Equal(new[] { "BigBing", "LuckyBag" }, picks.Select(p => p.Pick.PickKey).OrderBy(k => k));
            var pick = picks.Single(p => p.Pick.PickKey == "BigBing");

            Game.Tests.Run.PersonRunTests.WalkTo(run, pick.transform.position.x);
            run.Input("wait 30");
            Assert.Equal(5, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.Contains("[screen] BingCounterHud: 5<sprite=0>", run.Log);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
