using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// The drug vendor, set out beside the hero as its node sets it out: its card rolls one tonic
    /// effect; unpaid it does nothing, paid it is consumed and changes its attribute.
    /// </summary>
    public class DrugTests
    {
        static int Value(int id) => AttributeSystem.Instance.GetInstance(id).GetModifiedValue();

        [Fact]
        public void APaidDrugIsConsumedAndChangesItsAttribute()
        {
            using var run = new GameRun().ToLobby();
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, 10);
            var drugs = FriendManager.Instance.GetFriend(FriendType.DrugMan);
            drugs.TurnOnFriendPawn(new Vector3(3, 0, 0), Quaternion.identity, true, false);
            drugs.TurnOnFriendPanel();
            run.Input("hold D 36", "wait 60");
            var card = Object.FindObjectsOfType<DrugCard>().Single();
            int hp = Value(StaticDataPkAttribute.MaxHp), crit = Value(StaticDataPkAttribute.CriticalRate);

            run.Input("click Buy_LesserDrug", "wait 60");
            Assert.Equal((hp, crit), (Value(StaticDataPkAttribute.MaxHp), Value(StaticDataPkAttribute.CriticalRate)));

            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, 30);
            int price = card.RuntimeLogic.Price;
            run.Input("click Buy_LesserDrug", "wait 60");
            Assert.Equal(30 - price, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi));
            Assert.Equal(price == 15 ? (hp + 100, crit) : (hp, crit + 5),
                (Value(StaticDataPkAttribute.MaxHp), Value(StaticDataPkAttribute.CriticalRate)));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void ABeggedDrugCostsShameAndIsConsumed()
        {
            using var run = new GameRun().ToLobby();
            var drugs = FriendManager.Instance.GetFriend(FriendType.DrugMan);
            drugs.TurnOnFriendPawn(new Vector3(3, 0, 0), Quaternion.identity, true, false);
            drugs.TurnOnFriendPanel();
            run.Input("hold D 36", "wait 60");
            int price = Object.FindObjectsOfType<DrugCard>().Single().RuntimeLogic.Price;
            int hp = Value(StaticDataPkAttribute.MaxHp), crit = Value(StaticDataPkAttribute.CriticalRate);

            run.Input("click Beg_LesserDrug", "wait 60");
            Assert.Equal(price, JiongSystem.Instance.CurrentJiongPoint);
            Assert.Equal(price == 15 ? (hp + 100, crit) : (hp, crit + 5),
                (Value(StaticDataPkAttribute.MaxHp), Value(StaticDataPkAttribute.CriticalRate)));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
