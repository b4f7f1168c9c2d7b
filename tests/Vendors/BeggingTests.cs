using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Vendors
{
    /// <summary>
    /// Begging at the item shop: a card is taken for shame in place of coins (the shame meter rises
    /// by its price); a meter driven past 100 turns into hate and queues a shame combat event; a
    /// shame pick collected adds to it.
    /// </summary>
    public class BeggingTests
    {
        [Fact]
        public void ABeggedCardCostsShameAndAFullMeterTurnsToHate()
        {
            using var run = new GameRun().ToLobby();
            var jiong = JiongSystem.Instance;
            TreeTests.Visit(run, FriendType.ItemMan, 0);
            var cards = Object.FindObjectsOfType<PerkCard>().Where(c => c.Perk.Price < 100).Select(c => c.Perk).ToArray();

            run.Input("click Beg_" + cards[0].PerkKey, "wait 60");
            Assert.True(PerkSystem.Instance.HasPerk(cards[0]));
            Assert.Equal(0, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi));
            Assert.Equal(cards[0].Price, jiong.CurrentJiongPoint);
            Assert.Equal(0, jiong.CurrentHate);

            jiong.ChangeJiongManually(90 - jiong.CurrentJiongPoint);
            run.Input("click Beg_" + cards[1].PerkKey, "wait 60");
            Assert.True(PerkSystem.Instance.HasPerk(cards[1]));
            Assert.Equal(1, jiong.CurrentHate);
            Assert.Equal(90 + cards[1].Price - 100, jiong.CurrentJiongPoint);

            // A shame pick collected adds 5.
            float before = jiong.CurrentJiongPoint;
            PickSystem.Instance.SpawnPick(DataStorePick.GetPick(StaticDataPkPick.Jiong), BattleLogic.Instance.HuangLaoBing.transform.position + Vector3.up * 2);
            run.Input("wait 120");
            Assert.Equal(before + 5, jiong.CurrentJiongPoint);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>
        /// An overflow draws the table's hate events, one a hate level up to three; overflowing on in
        /// one stage draws until every mutex group is held, then draws none (and throws nothing).
        /// </summary>
        [Fact]
        public void AnOverflowDrawsTableHateEventsUntilNoneCanHappen()
        {
            using var run = new GameRun().ToLobby();
            var events = CombatEventSystem.Instance.CurrentEvents;
            JiongSystem.Instance.ChangeJiongManually(100);
            var first = Assert.Single(events).StaticData;
            Assert.Equal(StaticDataCombatEvent.CombatEventType.Jiong, first.EventType);
            Assert.Equal(first.Id, typeof(StaticDataPkCombatEvent).GetField(first.EventKey).GetRawConstantValue());
            Assert.True(first.CheckHateLevel(1));

            JiongSystem.Instance.ChangeJiongManually(2000);
            Assert.Equal(21, JiongSystem.Instance.CurrentHate);
            var groups = DataStoreCombatEvent.AllEvents.Where(e => e.EventType == StaticDataCombatEvent.CombatEventType.Jiong).Select(e => e.MutexKeys[0]).Distinct().Count();
            Assert.Equal(groups, events.Select(e => e.StaticData.MutexKeys[0]).Distinct().Count());
            Assert.Equal(groups, events.Count);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
