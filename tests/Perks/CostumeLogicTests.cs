/*
 * Tests costume perks by acquiring them through PerkSystem and reading the hero, the can slots,
 * coins and scene objects after waits. Kill deals an enemy exactly its current hp and waits 30 for
 * the drops. Coins adds the coins held to the value of those still lying on the stage, so a drop
 * counts whether or not it has been picked up. This ToFight, unlike CanPerkTests.ToFight, enters
 * the CanStall debug start after acquiring the costumes. Each test ends by requiring a run without
 * errors.
 */
using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>
    /// The costumes' own nodes: worn, Toad, Charge and Can change the hero and give it back when taken
    /// off; in a fight, Coin multiplies a kill's coins, Curse's turret shoots curses at the enemies for its tier's time,
    /// LeiBian's lightning follows the hero's head, and Bing drops its extra bing at the clear.
    /// </summary>
    public class CostumeLogicTests
    {
        static StaticDataPerk Perk(int id) => DataStorePerk.GetPerk(id);

        static void Kill(GameRun run, ActorComponentEnemy enemy)
        {
            // Damage equal to CurrentHp brings the enemy to zero whatever its hp was, including
            // the 5000 given to the wave below.
            enemy.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(enemy.GetComponent<ActorComponentHp>().CurrentHp));
            run.Input("wait 30");
        }

        /// <summary>The coins held and those still on the stage.</summary>
        static int Coins() => HuangBiSystem.Instance.Coin + Object.FindObjectsOfType<HuangBiItem>().Sum(c => c.Value);

        [Fact]
        public void WornCostumesChangeTheHeroAndGiveItBackWhenTakenOff()
        {
            using var run = new GameRun().ToLobby();
            var hlb = BattleLogic.Instance.HuangLaoBing;
            // The air jumps are read before any costume is worn, so the count can be compared both
            // after wearing and after removal.
            int jumps = hlb.Controller.AirJumpCount;
            foreach (var id in new[] { StaticDataPkPerk.Costume_Toad_2, StaticDataPkPerk.Costume_Charge_1, StaticDataPkPerk.Costume_Can_3 })
            {
                PerkSystem.Instance.AcquirePerk(Perk(id));
            }
            run.Input("wait 2");
            // Together the three costumes add 2 air jumps, lift the movement limit while charging
            // and make 6 can slots, against 3 once they are removed.
            Assert.Equal(jumps + 2, hlb.Controller.AirJumpCount);
            Assert.False(hlb.HandleSkill.LimitMovementWhenCharging);
            Assert.Equal(6, InventorySystem.Instance.CanSlots.Capacity);

            foreach (var id in new[] { StaticDataPkPerk.Costume_Toad_2, StaticDataPkPerk.Costume_Charge_1, StaticDataPkPerk.Costume_Can_3 })
            {
                PerkSystem.Instance.RemovePerk(Perk(id));
            }
            run.Input("wait 2");
            Assert.Equal(jumps, hlb.Controller.AirJumpCount);
            Assert.True(hlb.HandleSkill.LimitMovementWhenCharging);
            Assert.Equal(3, InventorySystem.Instance.CanSlots.Capacity);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        static GameRun ToFight(params int[] costumes)
        {
            var run = new GameRun().ToLobby();
            foreach (var id in costumes)
            {
                PerkSystem.Instance.AcquirePerk(Perk(id));
            }
            // The costumes are acquired in the lobby before the start, so they are already held
            // when the fight begins.
            Start.Data.DebugStarts["CanStall"].DebugStart();
            run.Input("wait 400");
            return run;
        }

        [Fact]
        public void CoinDoublesAKillsCoinsAndBingDropsTwoBingAtTheClear()
        {
            using var run = ToFight(StaticDataPkPerk.Costume_Coin_2, StaticDataPkPerk.Costume_Bing_2);
            // The wave stands by, tough; a grunt made apart dies alone.
            Game.Tests.Run.RunTests.StillEnemies();
            var wave = Object.FindObjectsOfType<ActorComponentEnemy>();
            foreach (var enemy in wave)
            {
                // 5000 hp keeps the wave alive while the lone grunt is killed, so only the grunt's
                // coins change the count.
                enemy.GetComponent<ActorComponentHp>().ManuallySetCurrentHp(5000);
            }
            // The grunt is made at (-6, 1.2) after the wave was listed, so it is not in wave and
            // is not killed in the loop below.
            var grunt = EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.CreateLogic, Start.Prefabs.EnemyData, new Vector2(-6, 1.2f), Quaternion.identity, false);
            run.Input("wait 200");
            int coins = Coins();
            Kill(run, grunt.GetComponent<ActorComponentEnemy>());
            // With Costume_Coin_2 worn, a grunt whose DropCoin is 5, for example, raises Coins()
            // by 10.
            Assert.Equal(grunt.GetComponent<ActorComponentEnemy>().DropCoin * 2, Coins() - coins);

            // The bing held before the clear is subtracted below, so only what the clear drops is
            // counted.
            int bing = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing);
            foreach (var enemy in wave)
            {
                Kill(run, enemy);
            }
            // The extra 300 waits let the clear happen and its bing drop.
            run.Input("wait 300");
            // Those the hero walked over are counted.
            Assert.Equal(2, Object.FindObjectsOfType<PickItem>().Count(p => p.Pick && p.Pick.Id == StaticDataPkPick.Bing) + MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing) - bing);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void CursesTurretShootsAndLeiBiansLightningFollowsTheHead()
        {
            using var run = ToFight(StaticDataPkPerk.Costume_Curse_1, StaticDataPkPerk.Costume_LeiBian_1);
            var hlb = BattleLogic.Instance.HuangLaoBing;
            // Costume_Curse_1 puts exactly one HuangKuaiban in the scene by the start of the
            // fight, and a PostEvent is logged on it.
            Assert.Single(Object.FindObjectsOfType<HuangKuaiban>());
            Assert.Contains(run.Log, l => l.Contains("PostEvent 995491735 on HuangKuaiban"));
            // Passing true also counts curses that are inactive.
            Assert.NotEmpty(Object.FindObjectsOfType<HuangCurse>(true));

            // The LeiBian field is picked by its name prefix; Assert.Single fails if there is none
            // or more than one.
            var field = Assert.Single(Object.FindObjectsOfType<Field>(), f => f.name.StartsWith("FieldLeiBian"));
            run.Input("hold D 30", "wait 2");
            // After walking, the field lies within 0.01 of LeiBianSocket, so it moved with the
            // head instead of staying where it was.
            Assert.True(Vector2.Distance(field.transform.position, hlb.GetComponent<HlbLeiBianHelper>().LeiBianSocket.position) < 0.01f);

            // The first tier's turret goes after its 10 s.
            run.Input("wait 400");
            Assert.Empty(Object.FindObjectsOfType<HuangKuaiban>());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
