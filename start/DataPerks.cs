using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The perks and buffs the vendors offer, a few of each: a sturdy item (Uni_Z: +200 max hp and a
    /// 2 s speed buff while held) at a price the player can pay, a dear one he cannot (Uni_Fxtzsc),
    /// an exclusive pair (Uni_Ptlhb, Uni_Pllhb) and the item the sturdy one exchanges into (Uni_Zyts);
    /// the table's heroes, each with its tavern perks.
    /// </summary>
    public static partial class Data
    {
        public const int PerkSturdy = StaticDataPkPerk.Uni_Z;
        public const int PerkDear = StaticDataPkPerk.Uni_Fxtzsc;
        public const int PerkHatRed = StaticDataPkPerk.Uni_Ptlhb;
        public const int PerkHatBlue = StaticDataPkPerk.Uni_Pllhb;
        public const int PerkSturdier = StaticDataPkPerk.Uni_Zyts;

        /// <summary>The universal weapon (StaticDataPkWeapon.Uni) that the universal perks belong to.</summary>
        public static StaticDataWeapon Uni { get; private set; }

        /// <summary>The hero of this id (StaticDataPkHero), registered under StaticDataHero on first ask.</summary>
        public static StaticDataHero Hero(int id)
        {
            string key = KeyOf(typeof(StaticDataPkHero), id);
            var hero = Resources.Load<StaticDataHero>("StaticDataHero/StaticDataHero_" + key);
            if (!hero)
            {
                hero = Asset<StaticDataHero>("StaticDataHero", key);
                hero.Id = id;
                hero.HeroKey = key;
                hero.TitleKey = "hero_" + key;
            }
            return hero;
        }

        /// <summary>A tavern perk of the hero (his key in ProvideGroupKeys), 10 coins, its logic blank.</summary>
        public static StaticDataPerk TavernPerk(int id, int heroId)
        {
            var hero = Hero(heroId);
            var perk = Perk(id, PerkType.Tavern);
            perk.Price = 10;
            perk.BelongsToHero = hero;
            perk.BelongsToWeapon = Uni;
            perk.ProvideGroupKeys = new[] { hero.HeroKey };
            perk.RuntimeLogic = Prefabs.BlankPerkLogic;
            return perk;
        }

        static void RegisterPerks()
        {
            Uni = ScriptableObject.CreateInstance<StaticDataWeapon>();
            Uni.name = "StaticDataWeapon_Uni";
            Uni.Id = StaticDataPkWeapon.Uni;

            var buff = Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_Rts_MoveSpeedUp");
            buff.RuntimeLogic = Prefabs.BlankPerkLogic;
            buff.DefaultLifeTime = 2f;
            buff.SfxOnAdd = new AK.Wwise.Event();
            // The item shop's reroll charge (the long bar gives it): a stack per reroll.
            var reroll = Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_LongBarUnsatisfactory");
            reroll.RuntimeLogic = Prefabs.BlankPerkLogic;
            reroll.SfxOnAdd = new AK.Wwise.Event();
            reroll.DefaultStackCapacity = 3;
            var maxHp = Resources.Load<StaticDataAttribute>("StaticDataAttribute/StaticDataAttribute_MaxHp");

            Item(PerkSturdy, 30).RuntimeLogic = Prefabs.PerkLogic("Uni_Z", maxHp, 200, buff);
            Item(PerkDear, 999);
            foreach (var pair in new[] { Item(PerkHatRed, 20), Item(PerkHatBlue, 20) })
            {
                pair.Exclusive = true;
                pair.ExclusiveGroupKey = "Hat";
            }
            // The tavern's Duzi: his dash and secondary (his passive, LittleDuzi, comes with his perks).
            TavernPerk(StaticDataPkPerk.DzDash, StaticDataPkHero.Dz);
            TavernPerk(StaticDataPkPerk.DzSecondary, StaticDataPkHero.Dz);
            var sturdier = Item(PerkSturdier, 40);
            sturdier.PrerequisiteKeys = new[] { "Uni_Z" };
            sturdier.RuntimeLogic = Prefabs.PerkLogic("Uni_Zyts", maxHp, 500, null);
        }

        /// <summary>A universal item perk at this price, its logic blank.</summary>
        public static StaticDataPerk Item(int id, int price)
        {
            var perk = Perk(id, PerkType.Item);
            perk.Price = price;
            perk.BelongsToWeapon = Uni;
            perk.RuntimeLogic = Prefabs.BlankPerkLogic;
            return perk;
        }
    }

    public static partial class Prefabs
    {
        /// <summary>
        /// A perk's runtime logic: on acquire it adds a fixed modifier to an attribute and gives the
        /// hero a buff; on remove it takes the modifier back (the buff runs out on its own).
        /// </summary>
        public static GameObject PerkLogic(string key, StaticDataAttribute attribute, int value, StaticDataBuff buff)
        {
            var go = Prefab("PerkLogic_" + key);
            var modify = go.AddComponent<RlModifyAttribute>();
            modify.ModifierKey = "perk_" + key;
            modify.FixedModifierKey = true;
            modify.ValueSource = new FlowInput2<int>();
            modify.ValueSource.SetValueDirectly(value);
            modify.AttributesToBeModify = new[] { attribute };
            var events = AcquireEvents(go);
            UnityEventTools.AddPersistentListener(events.OnAcquire, modify.Execute);
            UnityEventTools.AddPersistentListener(events.OnRemove, modify.Undo);
            if (buff)
            {
                UnityEventTools.AddPersistentListener(events.OnAcquire, HeroBuffAdder(go, buff).Execute);
            }
            return go;
        }
    }
}
