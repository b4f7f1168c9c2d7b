using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The rest of the table's long bars (StaticDataPkLongBar), spread over the unlocks LongBar_1..5. Open from
    /// the start: Unsatisfactory, WishHealth and LovePrint; behind LongBar_1 (its quest met from the start)
    /// HaveStrength, WishWealth and MerchandiseMisery; behind LongBar_2..5 the others, each lock's quest asking
    /// for more bing earned (RlQuestRequireBing) and its tokens. A bar's buff logic joins its node to the bar's
    /// level value (RlUpgradeValue.Value): LovePrint heals on a buy, MerchandiseMisery on a beg, WishWealth sets
    /// the coins on a level change, Concentrate and TavernMastery turn the tavern perks into an attribute.
    /// </summary>
    public static partial class Data
    {
        public static StaticDataLongBar BarLovePrint, BarWishWealth, BarMisery, BarConcentrate, BarMastery;

        static void RegisterLongBars()
        {
            // Unsatisfactory's value is its reroll charges, one a level.
            BarLogic(BarReroll, 1);
            BarLovePrint = LongBar(StaticDataPkLongBar.LovePrint, new[] { 5, 10 }, 3);
            var (logic, value) = BarLogic(BarLovePrint, 100);
            logic.AddComponent<RlLovePrint>().Percentage = value;

            BarWishWealth = LongBar(StaticDataPkLongBar.WishWealth, new[] { 5, 10 }, 4);
            (logic, value) = BarLogic(BarWishWealth, 10);
            var wealth = logic.AddComponent<RlWishWealth>();
            wealth.ValueFrom = value;
            UnityEventTools.AddPersistentListener(logic.GetComponent<RlUpgradeValue>().OnChange, wealth.Execute);

            BarMisery = LongBar(StaticDataPkLongBar.MerchandiseMisery, new[] { 5, 10 }, 5);
            (logic, value) = BarLogic(BarMisery, 100);
            logic.AddComponent<RlMerchandiseMisery>().Percentage = value;
            LockAttack.RelatedEntity = new Object[] { BarAttack, BarWishWealth, BarMisery };

            BarConcentrate = LongBar(StaticDataPkLongBar.Concentrate, new[] { 10, 20 }, 6);
            (logic, value) = BarLogic(BarConcentrate, 10);
            var concentrate = logic.AddComponent<RlCalcConcentrate>();
            concentrate.Mutiplier = value;
            TavernPerkAttribute(logic, concentrate, nameof(RlCalcConcentrate.GetMultipliedValue), StaticDataPkAttribute.MultiplierWeapon);

            BarMastery = LongBar(StaticDataPkLongBar.TavernMastery, new[] { 10, 20 }, 7);
            (logic, value) = BarLogic(BarMastery, 100);
            var mastery = logic.AddComponent<RlCalcTavernMastery>();
            mastery.Mutiplier = value;
            TavernPerkAttribute(logic, mastery, nameof(RlCalcTavernMastery.GetHeroCountMultipliedValue), StaticDataPkAttribute.MaxHp);
            BarLock(StaticDataPkLock.LongBar_2, StaticDataPkQuest.LongBar_2, 20, BarConcentrate, BarMastery);

            BarLock(StaticDataPkLock.LongBar_3, StaticDataPkQuest.LongBar_3, 40,
                LongBar(StaticDataPkLongBar.ItemSales, new[] { 10, 20 }, 8), LongBar(StaticDataPkLongBar.LoveBing, new[] { 10, 20 }, 9));
            BarLock(StaticDataPkLock.LongBar_4, StaticDataPkQuest.LongBar_4, 60,
                LongBar(StaticDataPkLongBar.HaveMorality, new[] { 15, 30 }, 10), LongBar(StaticDataPkLongBar.VeryDurable, new[] { 15, 30 }, 11));
            BarLock(StaticDataPkLock.LongBar_5, StaticDataPkQuest.LongBar_5, 80,
                LongBar(StaticDataPkLongBar.OneMoreChance, new[] { 20 }, 12), LongBar(StaticDataPkLongBar.WishRegrowth, new[] { 20, 40 }, 13));
        }

        /// <summary>The bar's buff logic with its level value at delta a level, and an input wired to that value.</summary>
        static (GameObject, FlowInput2<int>) BarLogic(StaticDataLongBar bar, int delta)
        {
            var upgrade = bar.BuffToBeAdd.RuntimeLogic.GetComponent<RlUpgradeValue>();
            upgrade.DeltaValue = delta;
            return (upgrade.gameObject, new FlowInput2<int> { Source = upgrade, MemberName = nameof(RlUpgradeValue.Value) });
        }

        /// <summary>
        /// The attribute modifier that a tavern perk count gives: set again on each perk acquired and each level
        /// change, taken back when the bar's buff goes.
        /// </summary>
        static void TavernPerkAttribute(GameObject logic, Component calc, string member, int attribute)
        {
            var modify = logic.AddComponent<RlModifyAttribute>();
            modify.ModifierKey = logic.name;
            modify.FixedModifierKey = true;
            modify.ValueSource = new FlowInput2<int> { Source = calc, MemberName = member };
            modify.AttributesToBeModify = new[] { DataStoreAttributeAsset(attribute) };
            var acquire = logic.AddComponent<RlEventAcquireAnyPerk>();
            acquire.OnAcquirePerk = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(acquire.OnAcquirePerk, modify.Execute);
            UnityEventTools.AddPersistentListener(logic.GetComponent<RlUpgradeValue>().OnChange, modify.Execute);
            var remove = logic.AddComponent<RlEventBuffRemove>();
            remove.OnRemove = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(remove.OnRemove, modify.Undo);
        }

        /// <summary>A long bar lock (its token cost a tenth of the bing) whose quest asks for that much bing earned.</summary>
        static void BarLock(int lockId, int questId, int bing, params Object[] bars)
        {
            string key = KeyOf(typeof(StaticDataPkLock), lockId);
            var barLock = Asset<StaticDataLock>("StaticDataLock", key);
            barLock.Id = lockId;
            barLock.LockKey = key;
            barLock.CostToken = bing / 20;
            barLock.RelatedEntity = bars;
            var logic = QuestLogic(key);
            logic.AddComponent<RlQuestRequireBing>().RequireTotalAmount = bing;
            logic.AddComponent<RlQuestRewardUnlock>().ToBeUnlock = barLock;
            Quest("StaticDataQuest", questId, key, logic);
        }
    }
}
