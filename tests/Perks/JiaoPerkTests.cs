using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>Jiao's stomp perk (JStomp): the hero's stomp puts down a big foot that kicks for its life; his dash perk (JDash): the hat dash carries a field.</summary>
    public class JiaoPerkTests
    {
        [Fact]
        public void TheStompPutsDownABigFootThatKicksTheEnemyAndGoesAfterItsLife()
        {
            using var run = new GameRun().ToLobby();
            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(StaticDataPkPerk.JStomp));
            var scarecrow = Object.FindObjectsOfType<ActorComponentEnemy>().Single();
            BattleLogic.Instance.HuangLaoBing.transform.position = scarecrow.transform.position + Vector3.up * 1.6f;
            run.Input("wait 15");
            var foot = Object.FindObjectsOfType<BigFoot>().Single();
            // The stomp's own 2.5, then the foot's four times the foot damage, 50.
            Assert.Contains("[screen] Text: 2.<size=70%>0", run.Log);

            // Off the scarecrow, the hero stomps no more.
            BattleLogic.Instance.HuangLaoBing.transform.position = scarecrow.transform.position + Vector3.left * 4;
            run.Input("wait 150");
            Assert.False(foot.gameObject.activeInHierarchy);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void TheJDashFieldHitsTheGruntTheHatDashPassesAndEndsWithTheDash() =>
            UniPerkTests.TheDashFieldHitsTheGruntItPassesAndEndsWithTheDash(StaticDataPkPerk.JDash, "FieldJDash");
    }
}
