using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The tavern, placed in the lobby the way a tavern node places it (pawn, then panel): walking up
    /// opens its panel, empty while no hero group is confirmed; once a tavern node's group is confirmed
    /// it offers one perk of each hero, and a paid card gives its perk; with a charge a card's reroll
    /// draws another perk of its hero, once.
    /// </summary>
    public class TavernTests
    {
        [Fact]
        public void TheTavernOffersOnePerkPerConfirmedHeroAndAPaidCardGivesIt()
        {
            using var run = new GameRun().ToLobby();
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, 10);
            var tavern = FriendManager.Instance.GetFriend(FriendType.TavernMan);
            tavern.TurnOnFriendPawn(new Vector3(2, 0, 0), Quaternion.identity, false, false);
            tavern.TurnOnFriendPanel();
            run.Input("hold D 24", "wait 60");
            Assert.Equal("TavernPanel(Clone)", BattleLogic.Instance.HuangLaoBing.FriendChecker.CurrentFriendPanel?.name);
            Assert.Empty(Object.FindObjectsOfType<PerkCard>());

            run.Input("hold A 24", "wait 30");
            TavernSystem.Instance.ConfirmHeroGroup(0);
            tavern.TurnOnFriendPanel();
            run.Input("hold D 24", "wait 60");
            var cards = Object.FindObjectsOfType<PerkCard>();
            Assert.Equal(TavernSystem.Instance.PeekHeroGroup(0).Select(h => h.HeroKey).OrderBy(k => k), cards.Select(c => c.Perk.BelongsToHero.HeroKey).OrderBy(k => k));

            var perk = cards[0].Perk;
            run.Input("click Buy_" + perk.PerkKey, "wait 60");
            Assert.True(PerkSystem.Instance.HasPerk(perk));
            Assert.Equal(0, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void ARerollWithAChargeDrawsAnotherPerkOfTheHeroOnceAndHidesTheButton()
        {
            using var run = new GameRun().ToLobby();
            TavernSystem.Instance.ConfirmHeroGroup(0);
            var tavern = FriendManager.Instance.GetFriend(FriendType.TavernMan);
            tavern.TurnOnFriendPawn(new Vector3(2, 0, 0), Quaternion.identity, false, false);
            tavern.TurnOnFriendPanel();
            run.Input("hold D 24", "wait 60");
            var card = Object.FindObjectsOfType<PerkCard>()[0];
            var dealt = card.Perk;
            Assert.False(ItemShopTests.RerollShown(card));
            ItemShopTests.RaiseUnsatisfactory(run);
            Assert.True(ItemShopTests.RerollShown(card));

            run.Input("click Reroll_" + dealt.PerkKey, "wait 90");
            var drawn = card.Perk;
            Assert.NotSame(dealt, drawn);
            Assert.Same(dealt.BelongsToHero, drawn.BelongsToHero);
            Assert.False(ItemShopTests.RerollShown(card));
            run.Input("click Reroll_" + dealt.PerkKey, "wait 90");
            Assert.Same(drawn, card.Perk);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
