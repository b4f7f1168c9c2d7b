using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// The other weapons, held from a save that chose them (its CurrentWeapon), in the
    /// lobby before the scarecrow: each main skill spawns its projectile or swings, hits the
    /// scarecrow and pops up its damage.
    /// </summary>
    public class WeaponTests
    {
        internal static GameRun Equip(string key)
        {
            var run = new GameRun().Holding(key).ToLobby();
            SkillHitTests.AimAtScarecrow(run);
            return run;
        }

        [Fact]
        public void AxeSlashHitsTheScarecrowAndTheThrownAxeHitsAndComesBack()
        {
            using var run = Equip("Axe");
            var hero = BattleLogic.Instance.HuangLaoBing;
            hero.AcBuff.TryGetBuffLogic(StaticDataPkBuff.WeaponAxeReloading, out RlWeaponAxeReloading qi);

            run.Input("J", "wait 60");
            Assert.Contains("[screen] Text: 11.<size=70%>0", run.Log);
            Assert.True(qi.CurrentQi >= qi.AddPerHit, "no qi for the hit: " + qi.CurrentQi);
            // The HUD's qi bar follows.
            var bar = Object.FindObjectsOfType<UiAxe>().Single().Slider;
            Assert.Equal(qi.CurrentQi / qi.MaxQi, bar.value, 2);

            run.Input("K", "wait 60");
            var axe = Object.FindObjectsOfType<HuangAxe>().Single();
            Assert.Contains("[screen] Text: 2.<size=70%>5", run.Log);
            Assert.False(hero.HandleWeapon.CurrentWeaponCommon.GetComponent<WeaponAxe>().AxeHeadOn);
            run.Input("K", "wait 120");
            Assert.False(axe.gameObject.activeSelf, "the axe did not come back");
            Assert.True(hero.HandleWeapon.CurrentWeaponCommon.GetComponent<WeaponAxe>().AxeHeadOn);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        [Fact]
        public void BowHeldAndReleasedShootsAnArrowThatHitsTheScarecrow()
        {
            using var run = Equip("Bow");
            // A tap shorter than the least charge shoots nothing.
            run.Input("J", "wait 30");
            Assert.Empty(Object.FindObjectsOfType<Arrow>());
            // Held to full charge, the arrow leaves at full speed and deals full damage.
            run.Input("hold J 40", "wait 2");
            Assert.Single(Object.FindObjectsOfType<Arrow>());
            run.Input("wait 60");
            Assert.Contains("[screen] Text: 11.<size=70%>0", run.Log);

            // K readies the bow's volley: the next shot looses five arrows at once.
            run.Input("K", "wait 45");
            Assert.True(BattleLogic.Instance.HuangLaoBing.AcBuff.HasBuff(StaticDataPkBuff.BowDebris), "no volley readied");
            run.Input("hold J 40", "wait 2");
            Assert.Equal(5, Object.FindObjectsOfType<Arrow>().Length);
            Assert.False(BattleLogic.Instance.HuangLaoBing.AcBuff.HasBuff(StaticDataPkBuff.BowDebris), "the volley was not spent");
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        /// <summary>
        /// A can bought into the second slot: its icon shows on the HUD; key 2 (the second slot's)
        /// uses it in a fight — the hero heals, the slot empties; key 1 on the empty first slot does nothing.
        /// In the lobby a can is refused.
        /// </summary>
        [Fact]
        public void KeyTwoUsesTheCanInTheSecondSlotInAFight()
        {
            using var run = new GameRun().ToLobby();
            var slots = InventorySystem.Instance.CanSlots;
            PerkSystem.Instance.AcquirePerk(Start.Data.Can);
            PerkSystem.Instance.AcquirePerk(Start.Data.Can);
            slots.RemoveAt(0);
            var icon = Object.FindObjectsOfType<CanWidget>().Single().SlotContainer.GetChild(1).GetComponentsInChildren<UnityEngine.UI.Image>()
                .Single(i => i.name == "Icon");
            Assert.True(icon.gameObject.activeSelf, "no can icon");

            run.Input("2", "wait 10");
            Assert.False(slots.IsEmpty(1), "a can was used in the lobby");

            run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 250");
            // In the fight, before its grunts (born) reach the hero.
            var hero = BattleLogic.Instance.HuangLaoBing;
            hero.SetCurrentHp(100);
            run.Input("1", "wait 10");
            Assert.Equal(100, hero.AcHp.CurrentHp);
            Assert.False(slots.IsEmpty(1));
            run.Input("2", "wait 10");
            Assert.True(slots.IsEmpty(1), "the can was not used");
            Assert.Equal(400, hero.AcHp.CurrentHp);
            Assert.False(icon.gameObject.activeSelf, "the used can's icon stays");
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        /// <summary>
        /// The persona's ult: without a full gauge U does nothing; with it the hero crouches through
        /// the ult moment, then leaps with a burst that hits the scarecrow; the gauge empties.
        /// </summary>
        [Fact]
        public void UltWithAFullGaugeBurstsAndHitsTheScarecrow()
        {
            using var run = new GameRun().ToLobby();
            SkillHitTests.AimAtScarecrow(run);
            var hero = BattleLogic.Instance.HuangLaoBing;
            Assert.IsType<RlSkill_Ult>(hero.HandleSkill.GetSkill(HlbHandleSkill.SkillSlot.Ult));
            run.Input("U", "wait 60");
            Assert.DoesNotContain("[screen] Text: 20.<size=70%>0", run.Log);

            hero.AddGp(hero.MaxGp);
            run.Input("U", "wait 200");
            Assert.Contains("[screen] Text: 20.<size=70%>0", run.Log);
            Assert.Equal(0, hero.CurrentGp);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        /// <summary>
        /// The cannon: J charges, then fires a shell that hits the scarecrow (500) and bursts (100);
        /// the spent shell reloads.
        /// </summary>
        [Fact]
        public void CannonShellHitsTheScarecrowAndBursts()
        {
            using var run = Equip("Cannon");
            BattleLogic.Instance.HuangLaoBing.AcBuff.TryGetBuffLogic(StaticDataPkBuff.CannonShellReloading, out RlWeaponCannonReloading shells);
            Assert.Equal(2, shells.CurrentShellCount);
            run.Input("J", "wait 40");
            Assert.Equal(1, shells.CurrentShellCount);
            // The HUD shows a shell ready and one reloading.
            var items = Object.FindObjectsOfType<UiCdItem>();
            Assert.Equal(2, items.Length);
            Assert.Equal(1, items.Count(i => i.Cover.fillAmount == 1f));
            run.Input("wait 20");
            Assert.Contains("[screen] Text: 5.<size=70%>0", run.Log);
            Assert.Contains("[screen] Text: 1.<size=70%>0", run.Log);
            run.Input("wait 120");
            Assert.Equal(2, shells.CurrentShellCount);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        /// <summary>
        /// The qin: J plays out all its qi as notes that hit the scarecrow (120 each); K sends the
        /// ghost, which flies at the scarecrow and bursts (400).
        /// </summary>
        [Fact]
        public void QinNotesAndGhostHitTheScarecrow()
        {
            using var run = Equip("Qin");
            BattleLogic.Instance.HuangLaoBing.AcBuff.TryGetBuffLogic(StaticDataPkBuff.WeaponQinReloading, out RlWeaponQinReloading qi);
            Assert.True(qi.CurrentQi >= 1, "no qi to play");
            Assert.Contains(run.Log, l => l.StartsWith("[screen] QinQi: ") && l.EndsWith("/20"));
            run.Input("J", "wait 10");
            Assert.True(qi.CurrentQi < 1, "the qi was not played out");
            run.Input("wait 80");
            Assert.Contains("[screen] Text: 1.<size=70%>2", run.Log);
            run.Input("K", "wait 120");
            Assert.Contains("[screen] Text: 4.<size=70%>0", run.Log);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
