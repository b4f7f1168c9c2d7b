using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The item shop, set out beside the hero as a shop node sets it out: walking up opens its panel
    /// with three of its item perks on sale; a card he can pay for is bought (coins down, perk
    /// acquired, an item slot filled), one he cannot stays unbought; the reroll is offered only
    /// with a charge (the Unsatisfactory long bar's), spends it and draws a perk that was left out.
    /// </summary>
    public class ItemShopTests
    {
        static int Coins => MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi);

        static PerkCard[] OpenShop(GameRun run, int coins)
        {
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, coins);
            var shop = FriendManager.Instance.GetFriend(FriendType.ItemMan);
            shop.TurnOnFriendPawn(new Vector3(3, 0, 0), Quaternion.identity, true, false);
            shop.TurnOnFriendPanel();
            run.Input("hold D 36", "wait 60");
            return Object.FindObjectsOfType<PerkCard>();
        }

        [Fact]
        public void WalkingUpOpensTheShopAPayableCardIsBoughtAnUnpayableOneIsNot()
        {
            using var run = new GameRun().Holding("Qiang").ToLobby();
            var cards = OpenShop(run, 0);
            Assert.Equal("ItemShopPanel(Clone)", BattleLogic.Instance.HuangLaoBing.FriendChecker.CurrentFriendPanel?.name);
            Assert.Equal(3, cards.Length);
            // Coins enough for the cheapest card only.
            var cheap = cards.OrderBy(c => c.Perk.Price).First().Perk;
            var dear = cards.OrderBy(c => c.Perk.Price).Last().Perk;
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, cheap.Price);

            run.Input("click Buy_" + dear.PerkKey, "wait 60");
            Assert.False(PerkSystem.Instance.HasPerk(dear));
            Assert.Equal(cheap.Price, Coins);
            // The hero says he is too poor.
            Assert.Contains(Object.FindObjectsOfType<BubbleItem>(), b => b.Tmp.text.Length > 0);

            run.Input("click Buy_" + cheap.PerkKey, "wait 60");
            Assert.True(PerkSystem.Instance.HasPerk(cheap));
            Assert.Equal(0, Coins);
            Assert.Equal(1, InventorySystem.Instance.ItemSlots.Capacity - InventorySystem.Instance.ItemSlots.GetEmptySlotCount());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>
        /// Buys the Unsatisfactory long bar at its vendor (its first bar), left of the hero, and walks back:
        /// its level is a reroll charge.
        /// </summary>
        internal static void RaiseUnsatisfactory(GameRun run)
        {
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Bing, 2);
            run.Input("hold A 126", "wait 60", "click Plus 0", "wait 5", "hold D 126", "wait 60");
            Assert.Equal(0, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.True(BattleLogic.Instance.HuangLaoBing.AcBuff.HasBuff(StaticDataPkBuff.LongBarUnsatisfactory));
        }

        /// <summary>Whether the card's reroll button (its CardToolbar's) is shown.</summary>
        internal static bool RerollShown(Component card) => card.GetComponentInChildren<CardToolbar>().UnsatisfactoryRoot.activeInHierarchy;

        [Fact]
        public void ARerollSpendsAChargeAndDrawsThePerkLeftOut()
        {
            using var run = new GameRun().ToLobby();
            var cards = OpenShop(run, 0);
            var onSale = cards.Select(c => c.Perk).ToList();
            var card = cards[0];

            // Without the bar no reroll is offered.
            Assert.DoesNotContain(cards, RerollShown);
            run.Input("click Reroll_" + card.Perk.PerkKey, "wait 60");
            Assert.Same(onSale[0], card.Perk);

            RaiseUnsatisfactory(run);
            Assert.True(RerollShown(card));
            run.Input("click Reroll_" + card.Perk.PerkKey, "wait 90");
            Assert.DoesNotContain(card.Perk, onSale);
            Assert.Equal(PerkType.Item, card.Perk.Type);
            Assert.False(BattleLogic.Instance.HuangLaoBing.AcBuff.HasBuff(StaticDataPkBuff.LongBarUnsatisfactory));
            Assert.DoesNotContain(cards, RerollShown);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
