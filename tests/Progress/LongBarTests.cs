using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// The long bars' nodes: WishWealth sets the run's coins from the bar's level; LovePrint heals on a buy and
    /// MerchandiseMisery on a beg; Concentrate counts the biggest group of one hero's tavern perks, TavernMastery
    /// the heroes, each times the level's value, and the modifier goes with the bar.
    /// </summary>
    public class LongBarTests
    {
        static int Value(int id) => AttributeSystem.Instance.GetInstance(id).GetModifiedValue();

        static void Raise(StaticDataLongBar bar, int levels)
        {
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Bing, 100);
            Assert.True(LongBarSystem.Instance.TryUpgrade(bar, levels));
        }

        [Fact]
        public void BuyingWishWealthAtItsVendorSetsTheCoins()
        {
            using var run = new GameRun().ToLobby();
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Bing, 20);
            // LongBar_1 opens HaveStrength, WishWealth and MerchandiseMisery; WishWealth is the fifth bar.
            run.Input("hold A 90", "wait 60", "click PayToUnlock", "wait 30", "click Plus 4", "wait 5");
            Assert.Equal(1, LongBarSystem.Instance.GetLevel(Data.BarWishWealth));
            Assert.Equal(10, HuangBiSystem.Instance.Coin);
            Assert.Contains("[screen] HuangBiCounter: 10<sprite=0>", run.Log);

            run.Input("click ResetBars", "wait 5");
            Assert.Equal(0, HuangBiSystem.Instance.Coin);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void LovePrintHealsOnABuyAndMerchandiseMiseryOnABeg()
        {
            using var run = new GameRun().ToLobby();
            Raise(Data.BarLovePrint, 1);
            Raise(Data.BarMisery, 2);
            var hero = BattleLogic.Instance.HuangLaoBing;
            hero.SetCurrentHp(1000);
            var drugs = FriendManager.Instance.GetFriend(FriendType.DrugMan);
            drugs.TurnOnFriendPawn(new Vector3(3, 0, 0), Quaternion.identity, true, false);
            drugs.TurnOnFriendPanel();
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, 15);
            // The hp drug's 100 max hp come with 100 hp; the bars add 100 (LovePrint 1) and 200 (MerchandiseMisery 2).
            run.Input("hold D 36", "wait 60", "click Buy_HpDrug", "wait 60");
            Assert.Equal(1200, hero.AcHp.CurrentHp);

            // The lesser drug's effects leave hp as it is.
            run.Input("click Beg_LesserDrug", "wait 60");
            Assert.Equal(1400, hero.AcHp.CurrentHp);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Theory]
        [InlineData(1, new[] { StaticDataPkPerk.DzDash }, 10, 100)]
        [InlineData(1, new[] { StaticDataPkPerk.DzDash, StaticDataPkPerk.DzSecondary, StaticDataPkPerk.DkDash }, 20, 200)]
        [InlineData(2, new[] { StaticDataPkPerk.DzDash, StaticDataPkPerk.DkDash, StaticDataPkPerk.LbDash }, 20, 600)]
        public void TheTavernBarsCountTheBiggestHeroGroupAndTheHeroes(int level, int[] perks, int weapon, int hp)
        {
            using var run = new GameRun().ToLobby();
            int weapon0 = Value(StaticDataPkAttribute.MultiplierWeapon), hp0 = Value(StaticDataPkAttribute.MaxHp);
            Raise(Data.BarConcentrate, level);
            Raise(Data.BarMastery, level);
            run.Input("wait 2");
            foreach (var perk in perks)
            {
                PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(perk));
            }
            Assert.Equal((weapon0 + weapon, hp0 + hp), (Value(StaticDataPkAttribute.MultiplierWeapon), Value(StaticDataPkAttribute.MaxHp)));

            // Refunded to 0, the bars' buffs go and take their modifiers.
            Raise(Data.BarConcentrate, -level);
            Raise(Data.BarMastery, -level);
            run.Input("wait 2");
            Assert.Equal((weapon0, hp0), (Value(StaticDataPkAttribute.MultiplierWeapon), Value(StaticDataPkAttribute.MaxHp)));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
