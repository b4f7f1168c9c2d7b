using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The node vendors where a stage's clear puts them, and the tree: its deck holds the tree perks
    /// not owned; two are dealt, one is bought.
    /// </summary>
    public class TreeTests
    {
        /// <summary>Sets a vendor out beside the hero in the lobby and walks up to it.</summary>
        internal static void Visit(GameRun run, FriendType type, int coins)
        {
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, coins);
            var friend = FriendManager.Instance.GetFriend(type);
            friend.TurnOnFriendPawn(new Vector3(1.5f, 0, 0), Quaternion.identity, true, false);
            friend.TurnOnFriendPanel();
            run.Input("hold D 18", "wait 60");
        }

        /// <summary>
        /// A tree node with a side vendor, cleared: the map friend, the tree at the main camp and the
        /// side vendor at the side camp come out, each with its panel.
        /// </summary>
        [Theory]
        [InlineData(MapSideNodeType.Exchange, FriendType.ExchangeMan)]
        [InlineData(MapSideNodeType.MarketStall, FriendType.MarketStallMan)]
        [InlineData(MapSideNodeType.CanStall, FriendType.CanStallMan)]
        [InlineData(MapSideNodeType.Donation, FriendType.DonationMan)]
        [InlineData(MapSideNodeType.Chef, FriendType.ChefMan)]
        [InlineData(MapSideNodeType.Element, FriendType.ElementMan)]
        public void AClearedNodeBringsOutItsVendors(MapSideNodeType side, FriendType sideFriend)
        {
            using var run = new GameRun().ToLobby();
            var debug = Object.Instantiate(Start.Data.DebugCombat);
            var theme = Start.Data.FirstRun.AllWrapper[0].Theme;
            debug.Override = HyDebugCombatSO.OverrideType.AsNormal;
            debug.RunSO = Start.Data.FirstRun;
            debug.LevelIndex = 0;
            debug.MapMainNodeType = MapMainNodeType.Tree;
            debug.MapSideNodeType = side;
            debug.WaveGroupPool = theme.NormalCombatConfig.WaveTribes;
            debug.GuestTribePool = new CombatTribe[0];
            debug.PickSpawnWrappers = new PickSpawnWrapper[0];
            debug.DebugStart();
            run.Input("wait 400");
            Game.Tests.Run.RunTests.StompAll(run);
            run.Input("wait 600");
            Assert.True(BattleLogic.Instance.IsCombatWaitForTeleporting());
            foreach (var type in new[] { FriendType.MapMan, FriendType.TreeMan, sideFriend })
            {
                Assert.True(FriendManager.Instance.GetFriend(type).FriendPawn.gameObject.activeInHierarchy, type.ToString());
            }
            Assert.Equal(-4, FriendManager.Instance.GetFriend(FriendType.TreeMan).FriendPawn.transform.position.x, 1);
            Assert.Equal(4, FriendManager.Instance.GetFriend(sideFriend).FriendPawn.transform.position.x, 1);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void TheTreeDealsTwoUnownedTreePerksAndSellsOne()
        {
            using var run = new GameRun().ToLobby();
            var owned = DataStorePerk.GetPerk(Start.Data.PerkSword);
            PerkSystem.Instance.AcquirePerk(owned);
            int deck = TreePanel.GenerateMutualDeck().Count;
            Assert.Equal(DataStorePerk.GetPerksByType(PerkType.Tree).Count() - 1, deck);

            Visit(run, FriendType.TreeMan, 50);
            var cards = Object.FindObjectsOfType<PerkCard>();
            Assert.Equal(2, cards.Length);
            Assert.DoesNotContain(owned, cards.Select(c => c.Perk));

            var perk = cards[0].Perk;
            run.Input("click Buy_" + perk.PerkKey, "wait 60");
            Assert.True(PerkSystem.Instance.HasPerk(perk));
            Assert.Equal(50 - perk.Price, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi));
            Assert.Equal(deck - 1, TreePanel.GenerateMutualDeck().Count);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
