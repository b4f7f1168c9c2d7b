using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>
    /// The universal items on the game's generic nodes: Uni_Bhc turns a lethal hit into 1 hp and
    /// saiyan points once, Uni_Yys spits curses while held, Uni_Tdqg and Uni_Wj give air jumps and
    /// take them back, Uni_Hbzw doubles an enemy's coins; the can Can_Zldzh heals 30 % of max hp, Can_Jqzh
    /// bursts coins high above; Uni_Jzgssc's field hits the enemies the hat dash passes and ends with it.
    /// </summary>
    public class UniPerkTests
    {
        [Fact]
        public void BhcSavesTheHeroFromALethalHitOnce()
        {
            using var run = CanPerkTests.ToFight(StaticDataPkPerk.Uni_Bhc);
            var hero = BattleLogic.Instance.HuangLaoBing;
            Assert.True(hero.AcBuff.HasBuff(StaticDataPkBuff.Bhc), "no Bhc buff");
            hero.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(hero.AcHp.CurrentHp * 3));
            run.Input("wait 2");
            Assert.Equal(1, hero.AcHp.CurrentHp);
            Assert.Equal(hero.AcHp.MaxHp / 2, hero.AcHp.CurrentSaiyanPoint);
            run.Input("wait 60");
            Assert.False(hero.AcBuff.HasBuff(StaticDataPkBuff.Bhc), "the buff outlived its save");
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void TheYysCurseSpitsWhileThePerkIsHeld()
        {
            using var run = CanPerkTests.ToFight(StaticDataPkPerk.Uni_Yys);
            var hero = BattleLogic.Instance.HuangLaoBing;
            Assert.True(hero.AcBuff.HasBuff(StaticDataPkBuff.HlbCurseYys), "no curse buff");
            run.Input("wait 70");
            Assert.NotEmpty(Object.FindObjectsOfType<HuangCurse>());
            PerkSystem.Instance.RemovePerk(DataStorePerk.GetPerk(StaticDataPkPerk.Uni_Yys));
            run.Input("wait 2");
            Assert.False(hero.AcBuff.HasBuff(StaticDataPkBuff.HlbCurseYys));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void TdqgAddsAnAirJumpAndWjMakesThemEndlessUntilRemoved()
        {
            using var run = new GameRun().ToLobby();
            var controller = BattleLogic.Instance.HuangLaoBing.Controller;
            int jumps = controller.AirJumpCount;
            var tdqg = DataStorePerk.GetPerk(StaticDataPkPerk.Uni_Tdqg);
            var wj = DataStorePerk.GetPerk(StaticDataPkPerk.Uni_Wj);
            PerkSystem.Instance.AcquirePerk(tdqg);
            PerkSystem.Instance.AcquirePerk(wj);
            run.Input("wait 2");
            Assert.Equal(jumps + 1, controller.AirJumpCount);
            Assert.True(controller.InfiniteAirJump);
            PerkSystem.Instance.RemovePerk(tdqg);
            PerkSystem.Instance.RemovePerk(wj);
            run.Input("wait 2");
            Assert.Equal(jumps, controller.AirJumpCount);
            Assert.False(controller.InfiniteAirJump);
        }

        [Fact]
        public void HbzwDoublesTheCoinsAnEnemyDropsZldzhHealsAndJqzhBurstsCoins()
        {
            using var run = CanPerkTests.ToFight(StaticDataPkPerk.Uni_Hbzw, StaticDataPkPerk.Can_Zldzh, StaticDataPkPerk.Can_Jqzh);
            var enemy = Object.FindObjectsOfType<ActorComponentEnemy>().First(e => e.DropCoin > 0);
            int before = Object.FindObjectsOfType<HuangBiItem>().Sum(c => c.Value);
            enemy.GetComponent<ActorComponentHp>().HpRunOff(HitHurtEventData.Create().SetDamage(99999, DamageType.Default));
            run.Input("wait 2");
            Assert.Equal(before + 2 * enemy.DropCoin, Object.FindObjectsOfType<HuangBiItem>().Sum(c => c.Value));

            var hero = BattleLogic.Instance.HuangLaoBing;
            hero.SetCurrentHp(100);
            run.Input("1", "wait 2");
            Assert.Equal(100 + hero.AcHp.MaxHp * 3 / 10, hero.AcHp.CurrentHp);
            run.Input("2", "wait 2");
            Assert.Contains(Object.FindObjectsOfType<HuangBiItem>(), c => c.transform.position.y > 20);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    

        [Fact]
        public void TheJzgsscFieldHitsTheGruntTheHatDashPassesAndEndsWithTheDash() =>
            TheDashFieldHitsTheGruntItPassesAndEndsWithTheDash(StaticDataPkPerk.Uni_Jzgssc, "FieldJzgssc");

        /// <summary>With the perk held, the hat thrown past a tough grunt and the dash after it: the perk's dash field hits him and ends with the dash.</summary>
        internal static void TheDashFieldHitsTheGruntItPassesAndEndsWithTheDash(int perk, string fieldName)
        {
            using var run = CanPerkTests.ToFight(perk);
            Game.Tests.Run.RunTests.StillEnemies();
            var hero = BattleLogic.Instance.HuangLaoBing;
            var grunt = Object.FindObjectsOfType<ActorComponentEnemy>().OrderBy(e => e.transform.position.x).First();
            grunt.GetComponent<ActorComponentHp>().ManuallySetCurrentHp(5000);
            hero.transform.position = grunt.transform.position + new Vector3(-4, 0, 0);
            run.Input("wait 20");
            // The hat flies past the grunt; the dash follows it through him.
            InputFeed.MoveMouse(CameraManager.Instance.MainCam.WorldToScreenPoint(grunt.transform.position + new Vector3(6, 0, 0)));
            // The dash is refused for 0.1 s after the hat spawns, which comes later without Uni_Jzgssc's quicker sneeze.
            run.Input("L", "wait 25", "L");
            var field = Object.FindObjectsOfType<Field>().Single(f => f.name.StartsWith(fieldName));
            var hits = new System.Collections.Generic.List<HurtBox>();
            field.OnApplyComplete += hits.Add;
            run.Input("wait 60");
            Assert.Contains(hits, h => h.GetComponentInParent<ActorComponentEnemy>() == grunt);
            Assert.DoesNotContain(Object.FindObjectsOfType<Field>(), f => f.name.StartsWith(fieldName) && f.isActiveAndEnabled);
            Assert.True(hero.HandleSkill.HatOnHead, "the dash did not bring the hat back");
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
