using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>
    /// Perks whose buffs spawn helpers. The DongYu perk's surround buff keeps three drones circling the
    /// hero that shoot the nearest enemy; removing the perk ends the buff and the drones go. The forehead
    /// perk's buff builds up the hero's defence; when he is hurt it ends, and a forehead winds up behind
    /// him, strikes the nearest enemy and fades away.
    /// </summary>
    public class SurroundPerkTests
    {
        static HuangDongYu[] Drones => Object.FindObjectsOfType<HuangDongYu>();
        static int Defence => AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierDefense).GetModifiedValue();

        // The hero on the lobby's left, a grunt (100 hp) born a few steps further left, away from
        // the scarecrow.
        static (HuangLaoBing, ActorComponentHp) HeroAndGrunt(GameRun run)
        {
            var hero = BattleLogic.Instance.HuangLaoBing;
            hero.transform.position = new Vector3(-4, 0.5f, 0);
            var grunt = EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.Other, Start.Prefabs.EnemyData,
                new Vector2(-9, 1), Quaternion.identity, false);
            // Its hurt box opens once it is born (3 s).
            run.Input("wait 200");
            return (hero, grunt.GetComponent<ActorComponentHp>());
        }

        static void WaitUntil(GameRun run, System.Func<bool> done, int frames)
        {
            for (int i = 0; i < frames && !done(); i++)
            {
                run.Input("wait 1");
            }
        }

        [Fact]
        public void DongYuPerkSurroundsTheHeroWithDronesThatShootAnEnemyAndGoWithThePerk()
        {
            using var run = new GameRun().ToLobby();
            var (hero, grunt) = HeroAndGrunt(run);
            var perk = DataStorePerk.GetPerk(Start.Data.PerkDongYuSurround);

            PerkSystem.Instance.AcquirePerk(perk);
            run.Input("wait 60");
            Assert.True(hero.AcBuff.HasBuff(StaticDataPkBuff.DongYuSurround));
            Assert.Equal(3, Drones.Length);
            Assert.All(Drones, d => Assert.True(Vector2.Distance(d.transform.position, hero.CenterPosition) < 2.5f));

            WaitUntil(run, () => grunt.CurrentHp < 100, 300);
            Assert.True(grunt.CurrentHp < 100, "the grunt is unhurt");

            PerkSystem.Instance.RemovePerk(perk);
            run.Input("wait 40");
            Assert.Empty(Drones);
            Assert.False(hero.AcBuff.HasBuff(StaticDataPkBuff.DongYuSurround));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>
        /// The drones outlive the stage: bought in the lobby, the same three follow the hero into the
        /// run's first fight and shoot its grunts while he stands still.
        /// </summary>
        [Fact]
        public void DongYuDronesFollowIntoTheNextStageAndShootItsGrunts()
        {
            using var run = new GameRun().ToLobby();
            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(Start.Data.PerkDongYuSurround));
            run.Input("wait 60");
            var drones = Drones.OrderBy(d => d.GetInstanceID()).ToArray();
            Assert.Equal(3, drones.Length);

            run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 400");
            Assert.Equal(drones, Drones.OrderBy(d => d.GetInstanceID()));
            var grunts = Object.FindObjectsOfType<ActorComponentEnemy>().Select(e => e.GetComponent<ActorComponentHp>()).ToArray();
            Assert.NotEmpty(grunts);
            WaitUntil(run, () => grunts.Any(g => !g || g.CurrentHp < g.MaxHp), 600);
            Assert.Contains(grunts, g => !g || g.CurrentHp < g.MaxHp);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void ForeheadPerkBuildsDefenceAndWhenTheHeroIsHurtItsForeheadStrikesTheNearestEnemy()
        {
            using var run = new GameRun().ToLobby();
            var (hero, grunt) = HeroAndGrunt(run);

            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(Start.Data.PerkForehead));
            run.Input("wait 60");
            Assert.True(hero.AcBuff.HasBuff(StaticDataPkBuff.ForeheadMemory));
            // 100 points over 5.9 s: about 16 after a second, shown over the hero.
            Assert.InRange(Defence, 115, 118);
            Assert.Contains(run.Log, l => l.StartsWith("[screen] DefenceText: +1"));

            hero.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(10));
            // (after the hurt's hit stop)
            run.Input("wait 20");
            Assert.Single(Object.FindObjectsOfType<ForeheadController>());
            Assert.False(hero.AcBuff.HasBuff(StaticDataPkBuff.ForeheadMemory));
            Assert.Equal(100, Defence);

            WaitUntil(run, () => grunt.CurrentHp < 100, 200);
            Assert.Equal(100 - Start.Data.ForeheadDamage, grunt.CurrentHp);
            run.Input("wait 70");
            Assert.Empty(Object.FindObjectsOfType<ForeheadController>());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void SurroundCountsEachCanStackTimesItsNumberRebuildsEvenlyOnAChangeAndEndsAtNone()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            var buffs = hero.AcBuff;

            // Can_Dyzh0 gives three drones a stack, Can_Dyzh1 one.
            buffs.AddBuff(StaticDataPkBuff.Can_Dyzh0);
            buffs.AddBuff(StaticDataPkBuff.DongYuSurround);
            run.Input("wait 60");
            Assert.Equal(3, Drones.Length);
            // Spread evenly round the hero: their middle is his centre.
            var middle = Drones.Aggregate(Vector2.zero, (m, d) => m + (Vector2)d.transform.position) / 3;
            Assert.True(Vector2.Distance(middle, hero.CenterPosition) < 0.1f, "the drones' middle is at " + middle);

            buffs.AddBuff(StaticDataPkBuff.Can_Dyzh0);
            buffs.AddBuff(StaticDataPkBuff.Can_Dyzh1);
            run.Input("wait 40");
            Assert.Equal(7, Drones.Length);

            buffs.RemoveBuff(StaticDataPkBuff.Can_Dyzh0, true);
            run.Input("wait 40");
            Assert.Single(Drones);

            buffs.RemoveBuff(StaticDataPkBuff.Can_Dyzh1);
            run.Input("wait 40");
            Assert.Empty(Drones);
            Assert.False(buffs.HasBuff(StaticDataPkBuff.DongYuSurround));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Theory]
        [InlineData(false, 100)]
        [InlineData(true, 150)]
        public void ForeheadFillsItsDefenceToTheCapInSixSecondsThenTimesOutAndStrikes(bool tough, int cap)
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            // Within reach of the scarecrow, the only enemy in the lobby.
            hero.transform.position = new Vector3(-4, 0.5f, 0);
            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(Start.Data.PerkForehead));
            if (tough)
            {
                PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(StaticDataPkPerk.ToughForehead));
            }

            run.Input("wait 358");
            Assert.Equal(100 + cap, Defence);
            Assert.Empty(Object.FindObjectsOfType<ForeheadController>());

            run.Input("wait 10");
            Assert.False(hero.AcBuff.HasBuff(StaticDataPkBuff.ForeheadMemory));
            Assert.Single(Object.FindObjectsOfType<ForeheadController>());
            Assert.Equal(100, Defence);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
