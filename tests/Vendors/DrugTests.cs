/*
 * Sets out the drug vendor beside the hero and expects three cards. Buying HpDrug with too little
 * HuangBi changes nothing, while paying 15 out of 30 adds 100 to MaxHp. Begging charges the price
 * in Jiong points and gives the same 100. For the LesserDrug, one Unsatisfactory bar charge buys a
 * reroll that changes the rolled price and clears the bar's buff; buying then applies the effect
 * matching the new price.
 */
using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The drug vendor, set out beside the hero as its node sets it out: a card for each of the table's
    /// archetypes; unpaid a drug does nothing, paid or begged it is consumed and its effects act (an
    /// attribute, or the saiyan shield); a reroll spends the Unsatisfactory long bar's charge and rolls
    /// another effect.
    /// </summary>
    public class DrugTests
    {
        static int Value(int id) => AttributeSystem.Instance.GetInstance(id).GetModifiedValue();

        static DrugCard Open(GameRun run, string archetype)
        {
            var drugs = FriendManager.Instance.GetFriend(FriendType.DrugMan);
            // The pawn is placed at x = 3 before the panel opens; the held D input and the wait
            // must then bring up all three cards, as the count checks.
            drugs.TurnOnFriendPawn(new Vector3(3, 0, 0), Quaternion.identity, true, false);
            drugs.TurnOnFriendPanel();
            run.Input("hold D 36", "wait 60");
            Assert.Equal(3, Object.FindObjectsOfType<DrugCard>().Length);
            // Single both picks the card and fails if the archetype key is missing or repeated.
            return Object.FindObjectsOfType<DrugCard>().Single(c => c.DrugArchetype.DrugArchetypeKey == archetype);
        }

        [Fact]
        public void APaidDrugIsConsumedAndChangesItsAttribute()
        {
            using var run = new GameRun().ToLobby();
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, 10);
            Open(run, "HpDrug");
            int hp = Value(StaticDataPkAttribute.MaxHp);

            run.Input("click Buy_HpDrug", "wait 60");
            // 10 HuangBi is below the HpDrug price of 15 that the next purchase shows, so this buy
            // leaves MaxHp unchanged.
            Assert.Equal(hp, Value(StaticDataPkAttribute.MaxHp));

            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, 30);
            run.Input("click Buy_HpDrug", "wait 60");
            Assert.Equal(15, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi));
            Assert.Equal(hp + 100, Value(StaticDataPkAttribute.MaxHp));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void ABeggedDrugCostsShameAndIsConsumed()
        {
            using var run = new GameRun().ToLobby();
            int price = Open(run, "HpDrug").RuntimeLogic.Price;
            int hp = Value(StaticDataPkAttribute.MaxHp);

            run.Input("click Beg_HpDrug", "wait 60");
            // The equality shows that begging charges exactly the price as Jiong points, starting
            // from zero in a fresh run.
            Assert.Equal(price, JiongSystem.Instance.CurrentJiongPoint);
            Assert.Equal(hp + 100, Value(StaticDataPkAttribute.MaxHp));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void TheLesserDrugsEffectActsAndARerollWithTheBarsChargeRollsAnother()
        {
            using var run = new GameRun().ToLobby();
            var card = Open(run, "LesserDrug");
            // The price identifies the rolled effect, since the final assert maps 10, 15 and 20 to
            // their effects.
            int rolled = card.RuntimeLogic.Price;

            // RaiseUnsatisfactory comes from the item shop tests and must leave the reroll bar at
            // level 1.
            ItemShopTests.RaiseUnsatisfactory(run);
            Assert.Equal(1, LongBarSystem.Instance.GetLevel(Start.Data.BarReroll));
            run.Input("click Reroll_LesserDrug", "wait 90");
            Assert.NotEqual(rolled, card.RuntimeLogic.Price);
            // Spending the charge on the reroll removes the LongBarUnsatisfactory buff from the
            // hero.
            Assert.False(BattleLogic.Instance.HuangLaoBing.AcBuff.HasBuff(StaticDataPkBuff.LongBarUnsatisfactory));

            var hero = BattleLogic.Instance.HuangLaoBing.AcHp;
            int defence = Value(StaticDataPkAttribute.MultiplierDefense), weapon = Value(StaticDataPkAttribute.MultiplierWeapon);
            int price = card.RuntimeLogic.Price;
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, 20);
            run.Input("click Buy_LesserDrug", "wait 60");
            // 10: defence +20, 15: a 1000 shield, 20: weapon +10.
            Assert.Equal((defence + (price == 10 ? 20 : 0), price == 15 ? 1000 : 0, weapon + (price == 20 ? 10 : 0)),
                (Value(StaticDataPkAttribute.MultiplierDefense), hero.CurrentSaiyanPoint, Value(StaticDataPkAttribute.MultiplierWeapon)));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
