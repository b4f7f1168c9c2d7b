/*
 * Drives a GameRun from the lobby into the "Hate" debug start and checks what the stage's combat
 * events do to the hero, read through the singletons AttributeSystem, CombatEventSystem,
 * PerkSystem and JiongSystem. Time moves only through run.Input commands, so every assertion reads
 * state after a known number of waits. Each run is disposed by its using, and each test ends by
 * requiring that the run logged no errors.
 */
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
            // The debug start is taken from the lobby, and the wait of 400 after it gives the
            // stage time to start its events before anything is read.
            Start.Data.DebugStarts["Hate"].DebugStart();
            run.Input("wait 400");
            var defense = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierDefense);
            var presentation = BattleLogic.Instance.HuangLaoBing.GetComponent<HuangLaoBingPresentation>();
            Assert.True(CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Fyjd1));
            // The value is 75 here against the 100 read after the events end, so the running
            // events take a quarter off the defence multiplier's modified value.
            Assert.Equal(75f, defense.GetModifiedValue());
            Assert.False(presentation.BodyRenderer.enabled);
            // Only the value of KjkChar while the events run is checked; it is not read again
            // after they end.
            Assert.Equal('#', LocalizationManager.KjkChar);

            CombatEventSystem.Instance.EndEvents();
            // One wait lets the ended events take back the defence change and the hidden body
            // before both are read again.
            run.Input("wait 1");
            Assert.Equal(100f, defense.GetModifiedValue());
            Assert.True(presentation.BodyRenderer.enabled);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>
        /// Can_Xjhzh takes one hate away, refused while there is none; Can_Xzzh ends the running bad
        /// events and leaves the good one and those still waiting.
        /// </summary>
        [Fact]
        public void TheCansTakeAwayHateAndEndTheRunningBadEvents()
        {
            using var run = new GameRun().ToLobby();
            Start.Data.DebugStarts["Hate"].DebugStart();
            run.Input("wait 250");
            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(StaticDataPkPerk.Can_Xjhzh));
            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(StaticDataPkPerk.Can_Xzzh));
            // The first key uses slot 0, which holds Can_Xjhzh. With no hate the use is refused,
            // the bubble text is logged, and the can stays in its slot.
            run.Input("1", "wait 2");
            Assert.Contains("[screen] BubbleText(Clone): There is no hate to remove.", run.Log);
            Assert.False(InventorySystem.Instance.CanSlots.IsEmpty(0));

            // Setting 100 hate gives the next press something to take away; CurrentHate is 0 after
            // that one use.
            JiongSystem.Instance.ChangeJiongManually(100);
            // The one event that is not yet running is noted before Can_Xzzh is used, so it can be
            // found among the survivors later.
            var waiting = CombatEventSystem.Instance.CurrentEvents.Single(e => !e.Running);
            run.Input("1", "wait 2");
            Assert.Equal(0, JiongSystem.Instance.CurrentHate);

            // Key 2 uses Can_Xzzh. Defence back at 100 shows that the running bad events ended.
            run.Input("2", "wait 2");
            Assert.Equal(100f, AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierDefense).GetModifiedValue());
            var left = CombatEventSystem.Instance.CurrentEvents;
            // The OrderBy puts Neutral_Hlbtm first, since false sorts before true, so the
            // comparison holds whatever order CurrentEvents gives the two survivors.
            Assert.Equal(new[] { StaticDataPkCombatEvent.Neutral_Hlbtm, waiting.StaticData.Id }, left.Select(e => e.StaticData.Id).OrderBy(id => id != StaticDataPkCombatEvent.Neutral_Hlbtm));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
