using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Picks
{
    /// <summary>
    /// The runs' drops: the lucky bag prepares one of the table's lucky bag events (LuckyBag_N: N
    /// bing fall as the next stage starts), and the lightning poop that the hero's diarrhea leaves
    /// while he holds a dance item strikes and lasts about itself until it goes.
    /// </summary>
    public class PickDropTests
    {
        [Fact]
        public void TheLuckyBagPreparesALuckyBagEventWhoseStartRainsItsNumberOfBing()
        {
            using var run = new GameRun().ToLobby();
            var hlb = BattleLogic.Instance.HuangLaoBing;
            PickSystem.Instance.SpawnPick(DataStorePick.GetPick(StaticDataPkPick.LuckyBag), hlb.transform.position + Vector3.up);
            run.Input("wait 90");
            var prepared = CombatEventSystem.Instance.CurrentEvents.Single().StaticData;
            Assert.Equal(StaticDataCombatEvent.CombatEventType.LuckyBag, prepared.EventType);
            Assert.Empty(Object.FindObjectsOfType<PickItem>());

            CombatEventSystem.Instance.RunEvents();
            run.Input("wait 1");
            int count = int.Parse(prepared.EventKey.Substring("LuckyBag_".Length));
            Assert.Equal(count, Object.FindObjectsOfType<PickItem>().Count(p => p.Pick.Id == StaticDataPkPick.Bing));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void WithADanceItemTheDiarrheaLeavesALightningPoopThatHurtsTheEnemiesAboutIt()
        {
            using var run = new GameRun().ToLobby();
            var scarecrow = Object.FindObjectsOfType<ActorComponentEnemy>().Single();
            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(StaticDataPkPerk.Mambo));
            var hlb = BattleLogic.Instance.HuangLaoBing;
            hlb.transform.position = scarecrow.transform.position + Vector3.left;
            run.Input("wait 10");
            DiarrheaSystem.Instance.ChangeDiarrheaValue(100);
            run.Input("wait 2");
            var poop = Object.FindObjectsOfType<PickItem>().Single(p => p.Pick.Id == StaticDataPkPick.HlbLightningPoop);
            var loop = Object.FindObjectsOfType<Field>().Single(f => f.name.StartsWith("PoopLightning"));
            // The strike and the lasting lightning hit the scarecrow at once, 100 a hit.
            Assert.Contains("[screen] Text: 1.<size=70%>0", run.Log);

            // The lasting lightning follows the poop, and goes with it when it is eaten (the end strike).
            run.Input("wait 30");
            Assert.Equal((Vector2)poop.transform.position, (Vector2)loop.transform.position);
            poop.Consume();
            poop.GetComponent<ActorComponentCollectable>().Recycle();
            run.Input("wait 30");
            Assert.False(loop.gameObject.activeInHierarchy);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
