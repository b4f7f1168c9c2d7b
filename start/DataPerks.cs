using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The perks and buffs the vendors offer, a few of each: a sturdy item (+200 max hp and a 2 s
    /// speed buff while held) at a price the player can pay, a dear one he cannot, an exclusive pair
    /// of hats and an item the sturdy one exchanges into.
    /// </summary>
    public static partial class Data
    {
        public const int PerkSturdy = 900;
        public const int PerkDear = 901;
        public const int PerkHatRed = 902;
        public const int PerkHatBlue = 903;
        public const int PerkSturdier = 904;
        public const int PerkTavern = 910;

        static void RegisterPerks()
        {
            var uni = ScriptableObject.CreateInstance<StaticDataWeapon>();
            uni.name = "StaticDataWeapon_Uni";
            uni.Id = StaticDataPkWeapon.Uni;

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

            StaticDataPerk Item(int id, string key, int price)
            {
                var perk = Perk(id, key, PerkType.Item);
                perk.Price = price;
                perk.BelongsToWeapon = uni;
                perk.RuntimeLogic = Prefabs.BlankPerkLogic;
                return perk;
            }

            Item(PerkSturdy, "Sturdy", 30).RuntimeLogic = Prefabs.PerkLogic("Sturdy", maxHp, 200, buff);
            Item(PerkDear, "Dear", 999);
            foreach (var hat in new[] { Item(PerkHatRed, "HatRed", 20), Item(PerkHatBlue, "HatBlue", 20) })
            {
                hat.Exclusive = true;
                hat.ExclusiveGroupKey = "Hat";
            }
            // Two heroes of the tavern, two tavern perks each (the hero's key in ProvideGroupKeys).
            foreach (var (heroId, heroKey) in new[] { (900, "Duzi"), (901, "DongYu") })
            {
                var hero = Asset<StaticDataHero>("StaticDataHero", heroKey);
                hero.Id = heroId;
                hero.HeroKey = heroKey;
                hero.TitleKey = "hero_" + heroKey;
                for (int i = 0; i < 2; i++)
                {
                    var perk = Perk(PerkTavern + (heroId - 900) * 2 + i, heroKey + "_" + (char)('A' + i), PerkType.Tavern);
                    perk.Price = 10;
                    perk.BelongsToHero = hero;
                    perk.BelongsToWeapon = uni;
                    perk.ProvideGroupKeys = new[] { heroKey };
                    perk.RuntimeLogic = Prefabs.BlankPerkLogic;
                }
            }
            var sturdier = Item(PerkSturdier, "Sturdier", 40);
            sturdier.PrerequisiteKeys = new[] { "Sturdy" };
            sturdier.RuntimeLogic = Prefabs.PerkLogic("Sturdier", maxHp, 500, null);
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
