using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using Xunit;

namespace Game.Tests.Hud
{
    /// <summary>
    /// The hate events whose effect is a graph of the game's nodes: run by the stage, they act
    /// until the events end.
    /// </summary>
    public class HateEventTests
    {
        [Fact]
        public void TheStagesHateEventsLowerDefenceHideTheHeroAndDrawTheJammedCharacterUntilTheyEnd()
        {
            using var run = new GameRun().ToLobby();
            Start.Data.DebugStarts["Hate"].DebugStart();
            run.Input("wait 400");
            var defense = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierDefense);
            var presentation = BattleLogic.Instance.HuangLaoBing.GetComponent<HuangLaoBingPresentation>();
            Assert.True(CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Fyjd1));
            Assert.Equal(75f, defense.GetModifiedValue());
            Assert.False(presentation.BodyRenderer.enabled);
            Assert.Equal('#', LocalizationManager.KjkChar);

            CombatEventSystem.Instance.EndEvents();
            run.Input("wait 1");
            Assert.Equal(100f, defense.GetModifiedValue());
            Assert.True(presentation.BodyRenderer.enabled);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
