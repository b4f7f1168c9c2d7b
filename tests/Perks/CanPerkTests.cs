/*
 * Tests the can perks, Uni_Tdsg and the note perk. Each perk is acquired through PerkSystem, the
 * GameRun is driven with input commands, and the scene is read through Object.FindObjectsOfType.
 * ToFight is the shared route into a fight, and being internal it can be reached from other test
 * classes in the assembly. Every test ends by requiring a run without errors.
 */
using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>
    /// The cans and the item whose nodes the game has: a can used in a fight runs its node (Can_Sbzh
    /// takes all coins and bursts 30 % back out high above, Can_Zsmzh drops a small bun on each enemy
    /// near the hero, Can_Bdzh gives saiyan points, a curse can spits homing curses); Uni_Tdsg's field stays on the hero until the
    /// perk goes.
    /// </summary>
    public class CanPerkTests
    {
        /// <summary>
        /// The perks are acquired in the lobby before the walk, and the tests press "1" and "2" for
        /// the first and second can given.
        /// </summary>
        internal static GameRun ToFight(params int[] cans)
        {
            var run = new GameRun().ToLobby().GruntWaves();
            foreach (var can in cans)
            {
                PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(can));
            }
            // Walks right, opens directory node 0, enters a map node and waits 250. The tests
            // expect enemies to be present after this.
            run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 250");
            return run;
        }

        [Fact]
        public void ABoughtSbzhCanTakesTheCoinsAndBurstsAShareBack()
        {
            using var run = ToFight(StaticDataPkPerk.Can_Sbzh);
            HuangBiSystem.Instance.Coin = 47;
            // Coins already on the stage are counted here so the later check sees only the ones
            // the can adds.
            int before = Object.FindObjectsOfType<HuangBiItem>().Length;
            run.Input("1", "wait 2");
            // An empty slot 0 shows that the key press used the can.
            Assert.True(InventorySystem.Instance.CanSlots.IsEmpty(0), "the can was not used");
            Assert.Equal(0, HuangBiSystem.Instance.Coin);
            // The 30 % share (14) comes out at the burst point, high above the stage.
            Assert.Contains(Object.FindObjectsOfType<HuangBiItem>(), c => c.transform.position.y > 20);
            Assert.True(Object.FindObjectsOfType<HuangBiItem>().Length > before);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void ZsmzhDropsABunOnEachEnemyNearTheHeroAndBdzhGivesMoreSaiyanTheLowerTheHp()
        {
            using var run = ToFight(StaticDataPkPerk.Can_Zsmzh, StaticDataPkPerk.Can_Bdzh);
            // The enemies are counted before the can is used. Expecting one bun per counted enemy
            // means all of them must stand near the hero at this point.
            var enemies = Object.FindObjectsOfType<ActorComponentEnemy>().Length;
            Assert.True(enemies > 0, "no enemy in the fight");
            run.Input("1", "wait 1");
            var buns = Object.FindObjectsOfType<PickItem>().Count(p => p.Pick.Id == StaticDataPkPick.BunSmall);
            Assert.Equal(enemies, buns);

            // At half hp: half the max hp and 500 more.
            var hp = BattleLogic.Instance.HuangLaoBing.AcHp;
            // Hp is set to half the max. With a max of 1000, for example, hp becomes 500 and the
            // saiyan points become 1000 / 2 + 500 = 1000.
            BattleLogic.Instance.HuangLaoBing.SetCurrentHp(hp.MaxHp / 2);
            run.Input("2", "wait 1");
            Assert.Equal(hp.MaxHp / 2 + 500, hp.CurrentSaiyanPoint);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void ACurseCanSpitsCursesThatHurtTheNearestEnemy()
        {
            using var run = ToFight(StaticDataPkPerk.Can_Rszh1);
            var hero = BattleLogic.Instance.HuangLaoBing;
            run.Input("1", "wait 1");
            Assert.True(hero.AcBuff.HasBuff(StaticDataPkBuff.HlbCurseCan1), "no curse buff");
            // The enemy nearest the hero's centre is picked, because that is the one the curses
            // are expected to hurt.
            var enemy = Object.FindObjectsOfType<ActorComponentEnemy>().OrderBy(e => Vector2.Distance(hero.CenterPosition, e.transform.position)).First();
            var hp = enemy.GetComponent<ActorComponentHp>();
            int full = hp.CurrentHp;
            run.Input("wait 2");
            Assert.NotEmpty(Object.FindObjectsOfType<HuangCurse>());
            run.Input("wait 120");
            // An enemy destroyed by the curses also counts as hit: a destroyed Unity object
            // compares as false, so !enemy passes before hp is read.
            Assert.True(!enemy || hp.CurrentHp < full, "the curse missed");
            // The buff runs out after its 10 s, and with it the spitting.
            run.Input("wait 600");
            Assert.False(hero.AcBuff.HasBuff(StaticDataPkBuff.HlbCurseCan1));
            // After the buff ends, another 400 waits let the curses already out expire before none
            // are expected.
            run.Input("wait 400");
            Assert.Empty(Object.FindObjectsOfType<HuangCurse>());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void TheTdsgFieldFollowsTheHeroGrowsAndEndsWithThePerk()
        {
            using var run = new GameRun().ToLobby();
            var perk = DataStorePerk.GetPerk(StaticDataPkPerk.Uni_Tdsg);
            var hero = BattleLogic.Instance.HuangLaoBing;
            PerkSystem.Instance.AcquirePerk(perk);
            // Walking moves the hero, so an equal position afterwards shows the field follows it
            // rather than staying where it was made.
            run.Input("hold D 30", "wait 60");
            var field = Object.FindObjectsOfType<Field>().Single();
            Assert.Equal((Vector2)hero.CenterSocket.position, (Vector2)field.transform.position);
            // The model's x scale is compared to 3 to two decimal places.
            Assert.Equal(3f, field.GetComponent<ActorComponentBase>().Model.localScale.x, 2);

            PerkSystem.Instance.RemovePerk(perk);
            // The field is expected to be gone within 30 waits of RemovePerk.
            run.Input("wait 30");
            Assert.Empty(Object.FindObjectsOfType<Field>());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void WithTheNotePerkTheQinGhostMarksTheEnemyItHits()
        {
            using var run = new GameRun().Holding("Qin").ToLobby();
            var scarecrow = Game.Tests.Fight.SkillHitTests.AimAtScarecrow(run);
            var hero = BattleLogic.Instance.HuangLaoBing;
            run.Input("K", "wait 120");
            // The first K, without the perk, sets the baseline: the hero has no mark buff.
            Assert.False(hero.AcBuff.HasBuff(StaticDataPkBuff.MusicNoteTrackForHlb), "marked without the perk");

            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(StaticDataPkPerk.TearInto2WithMoreNoteAndMusicNote));
            run.Input("wait 120", "K", "wait 60");
            Assert.True(hero.AcBuff.TryGetBuffLogic(StaticDataPkBuff.MusicNoteTrackForHlb, out RlMusicNoteTrackForHlb mark), "no mark");
            // Target is compared by its gameObject, so it matches the scarecrow object itself.
            Assert.Equal(scarecrow.gameObject, mark.Target.gameObject);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
