using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// Statistics, the wiki and a wiki quest: a killed enemy is counted and saved, the wiki reveals it
    /// with a red dot for its bing, and selecting it collects the quest's reward. The lobby's
    /// scarecrow dies through the game's own die path (the fight is another job's).
    /// </summary>
    public class WikiTests
    {
        static readonly string[] ToWiki = { "hold A 120", "wait 60" };

        static void KillScarecrow() =>
            Object.FindObjectsOfType<ActorComponentEnemy>().First(e => e.EnemyData.EnemyKey == "Scarecrow").TriggerEnemyDie();

        static string EntryTitle => Object.FindObjectOfType<WikiEnemyListItem>().TitleControl.text;

        static int Kills => StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>().GetEnemyKillCount(Data.QuestWikiScarecrowTarget);

        [Fact]
        public void AKilledEnemyIsRevealedAndSelectingItCollectsItsBing()
        {
            using var run = new GameRun().ToLobby();
            Assert.False(QuestSystem.Instance.CanCollectReward(Data.QuestWikiScarecrow));

            KillScarecrow();
            run.Input("wait 5");
            Assert.Equal(1, Kills);
            Assert.True(QuestSystem.Instance.CanCollectReward(Data.QuestWikiScarecrow));

            run.Input(ToWiki);
            Assert.Equal("001 enemy_Scarecrow", EntryTitle);
            Assert.Contains("[screen] BadgeText: 20", run.Log);

            int seen = run.Log.Count;
            run.Input("click WikiEnemyTitle", "wait 150");
            Assert.Contains(run.Log.Skip(seen), l => l.StartsWith("[screen] EnemyKills:") && l.Contains("1"));
            Assert.Equal(20, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.True(QuestSystem.Instance.IsCompleted(Data.QuestWikiScarecrow));

            run.Relaunch().ToLobby();
            Assert.Equal(1, Kills);
            Assert.Equal(20, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>
        /// The other tabs list what the data registers: an acquired can's perk shows the perk tab's red dot,
        /// and selecting it shows its card and collects its reward; a hero's entry lists its perks.
        /// </summary>
        [Fact]
        public void TheTabsListTheDataAndAnAcquiredPerksDotIsCollected()
        {
            using var run = new GameRun().ToLobby();
            PerkSystem.Instance.AcquirePerk(Data.Can);
            run.Input(ToWiki);
            Assert.Equal("20", Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Single(t => t.name == "PerkBadgeText").text);
            Assert.Equal(DataStoreHero.AllHero.Count(), Object.FindObjectsOfType<WikiHeroListItem>().Length);
            run.Input("click WikiHeroTitle 1", "wait 5");
            var hero = Object.FindObjectsOfType<MasterDetailController>().Single(t => t.name == "HeroTab");
            Assert.Equal(DataStorePerk.GetRelatedPerks(hero.CurrentMaster.GetComponent<WikiHeroListItem>().Hero).Count(p => p.Type is PerkType.Tavern or PerkType.Tree),
                Object.FindObjectsOfType<WikiPerkGridItem>().Count(p => p.name.StartsWith("HeroPerkEntry")));

            run.Input("click WikiPerkLevel", "wait 150");
            Assert.Contains("[screen] PerkPerkTitle: perk_title_Can_Tszh0", run.Log);
            Assert.Equal(20, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.False(Object.FindObjectsOfType<WikiRedDot>().Single(d => d.name == "PerkTabRedDot").BadgeRoot.activeSelf);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>An eaten food of the stall is revealed on the food tab, its red dot counting its bing, which selecting it collects.</summary>
        [Fact]
        public void AnEatenFoodsDotIsCollectedOnTheFoodTab()
        {
            using var run = new GameRun().ToLobby();
            Vendors.TreeTests.Visit(run, FriendType.MarketStallMan, 10);
            run.Input("click Buy_Food_Bbb", "wait 60", "hold A 18").Input(ToWiki);
            Assert.Equal("20", Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Single(t => t.name == "FoodBadgeText").text);

            run.Input("click WikiFood(Clone) 0", "wait 150");
            Assert.Contains("[screen] FoodTitle: pick_Food_Bbb", run.Log);
            Assert.Equal(20, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.False(Object.FindObjectsOfType<WikiRedDot>().Single(d => d.name == "FoodTabRedDot").BadgeRoot.activeSelf);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void AnUnkilledEnemyStaysHiddenAndSelectingGivesNothing()
        {
            using var run = new GameRun().ToLobby();
            run.Input(ToWiki).Input("click WikiEnemyTitle", "wait 150");
            Assert.Equal("001 ???", EntryTitle);
            Assert.Equal(0, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.False(QuestSystem.Instance.IsCompleted(Data.QuestWikiScarecrow));
        }
    }
}
