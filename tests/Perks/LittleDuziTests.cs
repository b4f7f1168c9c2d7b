using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>
    /// The Duzi perk: acquiring it brings LittleDuzi out beside the hero, who flies to the lobby's
    /// scarecrow and bursts on it, and comes along into the run's next stage; removing the perk takes
    /// him away. Then his rules: stamina drains
    /// while awake (the bar shows below half) until he sleeps, and refills while asleep until he
    /// wakes; the Duzi level buff's stacks set his level (size): the Duzi perk exchanged for the bigger
    /// one (which needs it) raises him a level, and removing that takes him away.
    /// </summary>
    public class LittleDuziTests
    {
        static LittleDuzi[] Duzis => Object.FindObjectsOfType<LittleDuzi>();

        static StaticDataPerk Perk(int id) => DataStorePerk.GetPerk(id);

        [Fact]
        public void ThePerkBringsLittleDuziWhoBurstsOnTheScarecrowFollowsIntoTheRunAndGoesWithThePerk()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            var stagger = Object.FindObjectsOfType<ActorComponentNanShou>().Single();

            PerkSystem.Instance.AcquirePerk(Perk(Start.Data.PerkDuzi));
            run.Input("wait 2");
            var duzi = Duzis.Single();
            Assert.True(Vector2.Distance(hero.AcBase.EffectSocket.position, duzi.transform.position) < 1);

            // The scarecrow (6 m away) is in his sight: he flies there and bursts for 100.
            run.Input("wait 180");
            Assert.True(Vector2.Distance(stagger.transform.position, duzi.transform.position) < 1);
            Assert.Contains("[screen] Text: 1.<size=70%>0", run.Log);
            Assert.True(stagger.CurrentNp >= 100, "np " + stagger.CurrentNp);

            // Through the gate into the run's first node (a new stage): he comes along.
            run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 400");
            Assert.NotNull(RunManager.Instance.CurrentRun);
            Assert.Same(duzi, Duzis.Single());

            PerkSystem.Instance.RemovePerk(Perk(Start.Data.PerkDuzi));
            run.Input("wait 3");
            Assert.Empty(Duzis);
            Assert.False(hero.AcBuff.HasBuff(StaticDataPkBuff.DzLevel));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void StaminaDrainsToSleepAndRefillsToWakeAndTheBuffStacksSetTheLevel()
        {
            using var run = new GameRun().ToLobby();
            var bigger = Perk(Start.Data.PerkDuziBigger);
            Assert.False(PerkSystem.Instance.CanAcquire(bigger));
            PerkSystem.Instance.AcquirePerk(Perk(Start.Data.PerkDuzi));
            run.Input("wait 2");
            var duzi = Duzis.Single();

            // 10 stamina at 1 a second (none spent while bursting): the bar shows below half, then he sleeps.
            run.Input("wait 240");
            Assert.False(duzi.ProgressUiGo.activeSelf);
            Assert.False(duzi.SleepPs.gameObject.activeSelf);
            int frames = 0;
            while (!duzi.SleepPs.gameObject.activeSelf && frames < 900)
            {
                run.Input("wait 10");
                frames += 10;
                Assert.True(duzi.ProgressUiGo.activeSelf || frames < 300, "no stamina bar after " + frames);
            }
            Assert.InRange(frames + 240, 600, 900);
            // Asleep he refills in 10 s, then wakes.
            run.Input("wait 580");
            Assert.True(duzi.SleepPs.gameObject.activeSelf);
            run.Input("wait 30");
            Assert.False(duzi.SleepPs.gameObject.activeSelf);

            // Exchanged (the exchange removes the one and acquires the other) for the bigger perk: two
            // stacks of the level buff, the next level, 1.5 times his size; he stays out.
            Assert.True(PerkSystem.Instance.CanAcquire(bigger));
            PerkSystem.Instance.RemovePerk(Perk(Start.Data.PerkDuzi));
            PerkSystem.Instance.AcquirePerk(bigger);
            run.Input("wait 2");
            Assert.Equal(1.5f, duzi.transform.localScale.x);
            Assert.Same(duzi, Duzis.Single());
            PerkSystem.Instance.RemovePerk(bigger);
            run.Input("wait 2");
            Assert.Empty(Duzis);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
