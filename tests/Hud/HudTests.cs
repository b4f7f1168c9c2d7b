using ALRARO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Hud
{
    /// <summary>
    /// The shame meter and its combat events, and the combo counter, on the HUD of the lobby.
    /// </summary>
    public class HudTests
    {
        [Fact]
        public void TheShameMeterOverflowsIntoHateAndPreparesEventsThatRunAtTheNextStage()
        {
            using var run = new GameRun().ToLobby();
            var jiong = JiongSystem.Instance;
            var events = CombatEventSystem.Instance;

            // Below 100 the meter only clamps: no hate, no event; a drop below 0 settles at 0.
            jiong.ChangeJiongManually(-30);
            Assert.Equal(0f, jiong.CurrentJiongPoint);
            jiong.ChangeJiongManually(60);
            run.Input("wait 30");
            Assert.Contains("[screen] JiongPointText: 60%", run.Log);
            Assert.Equal((0, 0), (jiong.CurrentHate, events.CurrentEvents.Count));

            // Past 100: hate 1, one event prepared (not running), its row shown, the hero barks.
            jiong.ChangeJiongManually(50);
            run.Input("wait 5");
            Assert.Equal((10f, 1, 1), (jiong.CurrentJiongPoint, jiong.CurrentHate, events.CurrentEvents.Count));
            Assert.Contains("[screen] Text: " + LocalizationManager.Get(events.CurrentEvents[0].StaticData.DescKey), run.Log);
            Assert.Equal("Uh oh. Trouble is coming.", GameObject.Find("BubbleText(Clone)").GetComponent<TMPro.TextMeshProUGUI>().text);
            int id = events.CurrentEvents[0].StaticData.Id;
            Assert.False(events.IsExist(id));
            Assert.True(events.IsExist(id, false));

            // One big gain overflows again: hate 2 adds two more events (the mutex keys keep them apart).
            jiong.ChangeJiongManually(100);
            Assert.Equal((2, 3), (jiong.CurrentHate, events.CurrentEvents.Count));
            Assert.Equal(3, events.CurrentEvents.Select(e => e.StaticData.Id).Distinct().Count());

            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>
        /// The bandit's hit (500) moves the meter by its damage × 0.005; over 100 it prepares an event,
        /// which the run's first stage runs and shows, and the travel to the next node ends.
        /// </summary>
        [Fact]
        public void AHurtOverflowsTheMeterAndTheRunsNextStageRunsTheEvent()
        {
            using var run = new GameRun().ToLobby();
            var jiong = JiongSystem.Instance;
            var events = CombatEventSystem.Instance;
            var hero = ALRARO.VeldaRia.BattleLogic.Instance.HuangLaoBing;
            jiong.ChangeJiongManually(98);
            hero.transform.position = new Vector3(-4, 0.5f, 0);
            var (bandit, _) = Game.Tests.Fight.EnemyBrainTests.PutBandit(-10);
            for (int i = 0; i < 600 && hero.AcHp.CurrentHp == hero.AcHp.MaxHp; i++)
            {
                run.Input("wait 1");
            }
            Object.Destroy(bandit.gameObject);
            Assert.Equal((0.5f, 1, 1), (jiong.CurrentJiongPoint, jiong.CurrentHate, events.CurrentEvents.Count));
            int id = events.CurrentEvents[0].StaticData.Id;
            Assert.False(events.IsExist(id));

            run.Input("wait 120", "hold D 150", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 400");
            Assert.True(ALRARO.VeldaRia.BattleLogic.Instance.IsCombatStateFighting());
            Assert.True(events.IsExist(id));
            Assert.Single(Object.FindObjectsOfType<RlEventCombatEvent>());
            Assert.Contains("[screen] Text: " + LocalizationManager.Get(events.CurrentEvents[0].StaticData.DescKey), run.Log);

            // The stage cleared, the map friend's next node ends the event's one stage.
            Game.Tests.Run.RunTests.StompAll(run);
            run.Input("wait 600");
            float x = hero.transform.position.x;
            run.Input(x > 0 ? "hold A " + (int)(x * 12) : "hold D " + (int)(-x * 12), "wait 60", "click MapNode", "wait 400");
            Assert.Empty(events.CurrentEvents);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void TheClearedPanelReturnsOnSpaceOnlyAfterItsFirstTwoSeconds()
        {
            using var run = new GameRun().ToLobby();
            bool done = false;
            GameClearedPanel.Instance.Show(() => done = true);
            run.Input("wait 5", "Space", "wait 5");
            Assert.False(done);
            run.Input("wait 120", "Space", "wait 5");
            Assert.True(done);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void AComboCountsAndFadesWhenItsBarRunsOut()
        {
            using var run = new GameRun().ToLobby();
            ComboSystem.Instance.AddComboManually();
            run.Input("wait 2");
            Assert.Contains("[screen] CountText: 1 Combo", run.Log);
            Assert.True(ComboSystem.Instance.IsCountState());

            // The bar empties in two seconds without a new hit.
            run.Input("wait 130");
            Assert.False(ComboSystem.Instance.IsCountState());
            Assert.Equal(0, ComboSystem.Instance.CurrentCombo);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }

    /// <summary>
    /// Barks and scrolling messages in the lobby: the hero's lines come in his bubble, the messages scroll
    /// over the stage, F1 opens the store page and F2 the community link of the language.
    /// </summary>
    public class BarkTests
    {
        [Fact]
        public void AnEmptyCanSlotBarksInTheBubbleAndF1F2AndTheAboutPageOpenTheLinks()
        {
            using var run = new GameRun().ToLobby();

            run.Input("1", "wait 5");
            Assert.Contains("[screen] BubbleText(Clone): That slot is empty.", run.Log);
            // The line fades after its two seconds and is gone.
            run.Input("wait 180");
            Assert.False(GameObject.Find("BubbleText(Clone)"));

            Assert.Contains("[screen] BulletMessage(Clone): Coming soon", run.Log);

            run.Input("F1", "F2", "Escape", "wait 5", "click ToggleSystem", "click AboutButton", "click YoutubeButton");
            Assert.Contains(run.Log, l => l.StartsWith("[open url] https://www.youtube.com/"));
            Assert.Contains(run.Log, l => l.StartsWith("[open url] https://store.steampowered.com/app/"));
            Assert.Contains("[open url] https://discord.gg/DISCORD_INVITE_CODE", run.Log);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }

    /// <summary>
    /// Analytics: switched off by its own code; the game's calls into it return without failing.
    /// </summary>
    public class AnalyticsTests
    {
        [Fact]
        public void TheAnalyticsCallsReturnWithoutFailing()
        {
            using var run = new GameRun().ToLobby();
            HyAnalytics.HandleClickMapNode(default, default);
            HyAnalytics.HandleGetBingPick();
            // The bing pick's logic reports it.
            Resources.Load<ALRARO.VeldaRia.StaticDataPick>("StaticDataPick/StaticDataPick_Bing").RuntimeLogic.GetComponent<RlBingAnalytics>().OnConsume(null);
            HyAnalytics.HandleRestart(BootLogic.RestartReasonEnum.HlbDie);
            run.Input("wait 2");
            Assert.Empty(run.Errors);
        }
    }
}
