using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// More universal items and a can, each on the nodes its name implies. Uni_Bhc gives the hero
    /// the Bhc buff, whose RlUpgradeValue (set as the buff is added, RlEventBuffAdd) turns a lethal
    /// hit into 1 hp and saiyan points. Uni_Yg and Uni_Yys give their curse buffs (HlbCurseYg/Yys:
    /// RlHlbCurse spits curses) while held. Uni_Tdqg (qinggong) adds an air jump (RlAddHlbAirJump),
    /// Uni_Wj (limitless) makes them endless (RlHlbInfinityJump). Uni_Hbzw multiplies the coins the
    /// enemies drop (RlSetHuangBiMultiplier); Uni_Ltlhb's coins bounce longer (RlEventSpawnGameObject,
    /// RlSetHuangBiBounce). The game reads Uni_Hkc (a stomp cuts the secondary's cooldown), Uni_Jzlsxl
    /// (the hat's speed-up, RlSimpleFloat), Uni_Jzgssc (the
    /// throw's sneeze and the hat's speed-ups, RlMultiFloat "Jzkfzn" and "Jzlsxl", and a field on the hat dash, Prefabs.BuildDashField) and Uni_Jhbd (the diarrhea's modifiers, RlMultiFloat) by
    /// their ids. The can Can_Zldzh (healing) restores a share of the hero's max hp (RlRestoreHlbHpPercent),
    /// Can_Jqzh (money) bursts coins (RlSpawnHuangBi).
    /// </summary>
    public static partial class Data
    {
        static void RegisterPerkUni()
        {
            var bhc = SurroundBuff("Bhc", Prefabs.BhcLogic(50));
            Item(StaticDataPkPerk.Uni_Bhc, 30).RuntimeLogic = Prefabs.BuffStackPerkLogic("Uni_Bhc", bhc, 1);
            var spit = Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_HlbCurseCan0").RuntimeLogic.GetComponent<RlHlbCurse>();
            foreach (var (id, buffKey, interval) in new[] { (StaticDataPkPerk.Uni_Yg, "HlbCurseYg", 2f), (StaticDataPkPerk.Uni_Yys, "HlbCurseYys", 1f) })
            {
                var logic = Prefabs.HlbCurseLogic(buffKey, interval, spit.CreateLogicNormal.CreateList[0].SpellPrefab, spit.CreateLogicLong.CreateList[0].SpellPrefab);
                Item(id, 25).RuntimeLogic = Prefabs.BuffStackPerkLogic(KeyOf(typeof(StaticDataPkPerk), id), SurroundBuff(buffKey, logic), 1);
            }
            Item(StaticDataPkPerk.Uni_Tdqg, 20).RuntimeLogic = Prefabs.UndoPerkLogic<RlAddHlbAirJump>("Uni_Tdqg", n => n.Execute, n => n.Undo);
            Item(StaticDataPkPerk.Uni_Wj, 40).RuntimeLogic = Prefabs.UndoPerkLogic<RlHlbInfinityJump>("Uni_Wj", n => n.Execute, n => n.Undo);
            Item(StaticDataPkPerk.Uni_Hbzw, 25).RuntimeLogic = Prefabs.CoinMultiplierPerkLogic(2);
            Item(StaticDataPkPerk.Uni_Ltlhb, 15).RuntimeLogic = Prefabs.CoinBouncePerkLogic(20, 10);
            Item(StaticDataPkPerk.Uni_Hkc, 20);
            var hat = Prefabs.NodePrefab<RlSimpleFloat>("PerkLogic_Uni_Jzlsxl");
            hat.GetComponent<RlSimpleFloat>().FloatValue = 1.5f;
            Item(StaticDataPkPerk.Uni_Jzlsxl, 15).RuntimeLogic = hat;
            var sneeze = Prefabs.NodePrefab<RlMultiFloat>("PerkLogic_Uni_Jzgssc");
            sneeze.GetComponent<RlMultiFloat>().All = new[]
            {
                new RlMultiFloat.Wrapper { Key = "Jzkfzn", FloatValue = 1.5f },
                new RlMultiFloat.Wrapper { Key = "Jzlsxl", FloatValue = 1.5f },
            };
            Item(StaticDataPkPerk.Uni_Jzgssc, 20).RuntimeLogic = sneeze;
            var rhumba = Prefabs.NodePrefab<RlMultiFloat>("PerkLogic_Uni_Jhbd");
            rhumba.GetComponent<RlMultiFloat>().All = new[]
            {
                new RlMultiFloat.Wrapper { Key = "MultiplierWeapon", FloatValue = 20 },
                new RlMultiFloat.Wrapper { Key = "MultiplierDefense", FloatValue = 20 },
                new RlMultiFloat.Wrapper { Key = "MultiplierFineSpeed", FloatValue = 20 },
                new RlMultiFloat.Wrapper { Key = "MultiplierDownSpeed", FloatValue = 20 },
            };
            Item(StaticDataPkPerk.Uni_Jhbd, 20).RuntimeLogic = rhumba;

            var heal = CanLogic(StaticDataPkPerk.Can_Zldzh, 15, out var healUse);
            var restore = heal.RuntimeLogic.AddComponent<RlRestoreHlbHpPercent>();
            restore.Percentage = new FlowInput2<int>();
            restore.Percentage.SetValueDirectly(30);
            restore.Next = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(healUse.Next, restore.Execute);
            // The money can: coins burst high above the stage's middle, where Can_Sbzh's share comes out.
            var money = CanLogic(StaticDataPkPerk.Can_Jqzh, 10, out var moneyUse);
            var spawn = money.RuntimeLogic.AddComponent<RlSpawnHuangBi>();
            spawn.SpawnPoint = new Vector2(0, 24f);
            spawn.SpawnAmount = 20;
            UnityEventTools.AddPersistentListener(moneyUse.Next, spawn.Execute);
        }
    }

    public static partial class Prefabs
    {
        /// <summary>The Bhc buff's logic: its RlUpgradeValue takes its base value (the share of max hp given as saiyan points) as the buff is added.</summary>
        public static GameObject BhcLogic(int percent)
        {
            var go = Prefab("BuffLogic_Bhc");
            var value = go.AddComponent<RlUpgradeValue>();
            value.BaseValue = percent;
            value.OnChange = new UnityEngine.Events.UnityEvent();
            var added = go.AddComponent<RlEventBuffAdd>();
            added.Next = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddIntPersistentListener(added.Next, value.OnLevelChange, 0);
            return go;
        }

        /// <summary>A perk's logic of one node, run on acquire and undone on remove.</summary>
        public static GameObject UndoPerkLogic<T>(string key, System.Func<T, UnityEngine.Events.UnityAction> execute, System.Func<T, UnityEngine.Events.UnityAction> undo) where T : Component
        {
            var go = Prefab("PerkLogic_" + key);
            var node = go.AddComponent<T>();
            var events = AcquireEvents(go);
            UnityEventTools.AddPersistentListener(events.OnAcquire, execute(node));
            UnityEventTools.AddPersistentListener(events.OnRemove, undo(node));
            return go;
        }

        /// <summary>Uni_Hbzw's logic: the enemies drop this many times the coins while it is held.</summary>
        public static GameObject CoinMultiplierPerkLogic(float multiplier)
        {
            var go = Prefab("PerkLogic_Uni_Hbzw");
            var more = go.AddComponent<RlSetHuangBiMultiplier>();
            more.Multiplier = multiplier;
            var back = go.AddComponent<RlSetHuangBiMultiplier>();
            var events = AcquireEvents(go);
            UnityEventTools.AddPersistentListener(events.OnAcquire, more.Execute);
            UnityEventTools.AddPersistentListener(events.OnRemove, back.Execute);
            return go;
        }

        /// <summary>Uni_Ltlhb's logic: each coin that appears gets these bounce counts.</summary>
        public static GameObject CoinBouncePerkLogic(int normal, int warning)
        {
            var go = Prefab("PerkLogic_Uni_Ltlhb");
            var spawned = go.AddComponent<RlEventSpawnGameObject>();
            spawned.Filter = RlEventSpawnGameObject.SpawnType.HuangBi;
            spawned.Next = new UnityEngine.Events.UnityEvent();
            var bounce = go.AddComponent<RlSetHuangBiBounce>();
            bounce.HuangBiObject = new FlowInput2<GameObject> { Source = spawned, MemberName = nameof(RlEventSpawnGameObject.SpawnedObject) };
            bounce.NormalBounceCount = normal;
            bounce.WarningBounceCount = warning;
            UnityEventTools.AddPersistentListener(spawned.Next, bounce.Execute);
            return go;
        }
    }
}
