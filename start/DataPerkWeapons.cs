using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The weapon groups' soul-absorbing reload (…Xhzt): a kill refills the equipped weapon (the
    /// spear's qi, the cannon's shells, the qin's extra qi), each node the game has for it. The item
    /// shop deals them while their weapon is held.
    /// </summary>
    public static partial class Data
    {
        static void RegisterWeaponPerks(StaticDataWeapon qiang)
        {
            WeaponPerk(StaticDataPkPerk.Qiang_QiangXhzt, qiang, logic => logic.AddComponent<RlQiangXhzt>().Execute);
            var cannon = Resources.Load<StaticDataWeapon>("StaticDataWeapon/StaticDataWeapon_Cannon");
            WeaponPerk(StaticDataPkPerk.Cannon_CannonXhzt, cannon, logic => logic.AddComponent<RlCannonXhzt>().Execute);
            var qin = Resources.Load<StaticDataWeapon>("StaticDataWeapon/StaticDataWeapon_Qin");
            WeaponPerk(StaticDataPkPerk.Qin_QinXhzt, qin, logic => logic.AddComponent<RlQinXhzt>().Execute);
            RegisterPerkNodes();
            RegisterPerkValues();
        }

        /// <summary>An item perk of the weapon (15 coins) whose logic runs the node on each enemy's death.</summary>
        static void WeaponPerk(int id, StaticDataWeapon weapon, System.Func<GameObject, UnityEngine.Events.UnityAction> node)
        {
            var perk = WeaponItem(id, weapon, 15);
            var logic = Prefabs.ProgressPrefab("PerkLogic_" + perk.PerkKey);
            var listener = logic.AddComponent<RlEventChannelSOListener>();
            listener.EventChannelSOArr = new[] { EventChannelBus.Lib.OnEnemyDied };
            listener.OnEvent = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(listener.OnEvent, node(logic));
            perk.RuntimeLogic = logic;
        }
    }
}
