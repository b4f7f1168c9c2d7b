using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Data
    {
        /// <summary>
        /// The entries the save subsystems read: the Wotou perk (id 0, which WotouSystem looks up).
        /// </summary>
        static void RegisterSave()
        {
            var wotou = Perk(StaticDataPkPerk.Uni_Wotou, "Uni_Wotou", PerkType.Tree);
            wotou.RuntimeLogic = Prefabs.BlankPerkLogic;
            Each(typeof(StaticDataPkMoney), (key, id) =>
            {
                var m = Asset<StaticDataMoney>("StaticDataMoney", key);
                m.Id = id;
                m.MoneyKey = key;
                // The account's currencies are kept in the save: bing (held and spent), tokens,
                // progress level and experience, and the heat levels with the heat reached.
                m.Persistent = id is StaticDataPkMoney.Bing or StaticDataPkMoney.SpendBing or StaticDataPkMoney.Token
                    or StaticDataPkMoney.ProgressLevel or StaticDataPkMoney.ProgressPoint
                    or >= StaticDataPkMoney.HeatBlackFire and <= StaticDataPkMoney.HeatWbBoss;
            });
        }

        /// <summary>
        /// A perk asset with empty key lists (DataStorePerk reads both lists of every perk).
        /// </summary>
        public static StaticDataPerk Perk(int id, PerkType type) => Perk(id, KeyOf(typeof(StaticDataPkPerk), id), type);

        public static StaticDataPerk Perk(int id, string key, PerkType type)
        {
            var perk = Asset<StaticDataPerk>("StaticDataPerk", key);
            perk.Id = id;
            perk.PerkKey = key;
            perk.Type = type;
            // Its title and description keys as the asset's own AutoGenerateKeys makes them from PerkKey.
            typeof(StaticDataPerk).GetMethod("AutoGenerateKeys", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(perk, null);
            perk.PrerequisiteKeys = new string[0];
            perk.ProvideGroupKeys = new string[0];
            perk.BypassKeys = new string[0];
            return perk;
        }

        /// <summary>
        /// The weapons and the starting persona, registered with the data stores and given to
        /// InventorySystem (its fallbacks for a new save: the Bow, as SlotStoreV0.CreateInitialData
        /// starts a save), with two persona slots; the costume's level-0 perk gives the hero its ult.
        /// </summary>
        public static void FillInventory(InventorySystem inventory)
        {
            // The spear (the table's Qiang), behind its lock Weapon_1_Qiang; swappable, shown last.
            var weapon = Asset<StaticDataWeapon>("StaticDataWeapon", "Qiang");
            weapon.Id = StaticDataPkWeapon.Qiang;
            weapon.WeaponKey = "Qiang";
            weapon.Title = "weapon_Qiang";
            weapon.Swappable = true;
            weapon.WeaponPrefab = Prefabs.WeaponQiang;
            // The held weapon's data (the item shop deals the perks that belong to it).
            weapon.WeaponPrefab.GetComponent<ActorComponentWeaponCommon>().StaticData = weapon;

            // The costume open from the start (Hp, which has no lock); its first level gives the ult.
            var costumePerk = Perk(StaticDataPkPerk.Costume_Hp_1, PerkType.Costume);
            costumePerk.RuntimeLogic = UltPerkLogic();
            var costume = Asset<StaticDataCostume>("StaticDataCostume", "Hp");
            costume.Id = StaticDataPkCostume.Hp;
            costume.CostumeKey = "Hp";
            costume.TitleKey = "costume_Hp";
            // Its three tiers each give the ult.
            Tiers(costume, key => costumePerk.RuntimeLogic);

            RegisterWeapons();
            RegisterWeaponPerks(weapon);
            RegisterPerkQinNote();
            inventory.DefaultWeapon = Resources.Load<StaticDataWeapon>("StaticDataWeapon/StaticDataWeapon_Bow");
            inventory.DefaultPersona = costume;
            inventory.ItemSlots ??= new InventorySlots();
            inventory.CanSlots ??= new InventorySlots();
            inventory.PersonaSlots = new[] { new InventorySystem.PersonaSlot(), new InventorySystem.PersonaSlot() };
        }
    }
}
