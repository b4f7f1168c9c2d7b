using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The cans whose nodes the game has, dealt by the can stall: Can_Sbzh (on its use, RlOnUseSbzh
    /// runs RlSbzh: all held coins go, 30 % of them burst back out), Can_Zsmzh (RlZsmzh: a small bun,
    /// pick 3, drops on every enemy near the hero), Can_Bdzh (RlAddSaiyanToHlbBdzh: saiyan points, the more
    /// the lower the hero's hp) and the curse cans Can_Rszh0/1, which give the hero
    /// their curse buff (HlbCurseCan0/1): each interval of its life RlHlbCurse spits a homing
    /// HuangCurse at the nearest enemy.
    /// </summary>
    public static partial class Data
    {
        static void RegisterPerkCans()
        {
            var sbzh = CanLogic(StaticDataPkPerk.Can_Sbzh, 1, out _);
            var onUse = sbzh.RuntimeLogic.AddComponent<RlOnUseSbzh>();
            onUse.Next = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(onUse.Next, sbzh.RuntimeLogic.AddComponent<RlSbzh>().Execute);

            var zsmzh = CanLogic(StaticDataPkPerk.Can_Zsmzh, 1, out var zsmzhUse);
            UnityEventTools.AddPersistentListener(zsmzhUse.Next, zsmzh.RuntimeLogic.AddComponent<RlZsmzh>().Execute);
            BunSmall();

            var bdzh = CanLogic(StaticDataPkPerk.Can_Bdzh, 1, out var bdzhUse);
            UnityEventTools.AddPersistentListener(bdzhUse.Next, bdzh.RuntimeLogic.AddComponent<RlAddSaiyanToHlbBdzh>().Execute);

            var curse = Prefabs.BuildHuangCurse("HuangCurse", 5);
            var longCurse = Prefabs.BuildHuangCurse("HuangCurseLong", 10);
            foreach (var (id, buffKey, interval) in new[] { (StaticDataPkPerk.Can_Rszh0, "HlbCurseCan0", 1f), (StaticDataPkPerk.Can_Rszh1, "HlbCurseCan1", 0.5f) })
            {
                var buff = SurroundBuff(buffKey, Prefabs.HlbCurseLogic(buffKey, interval, curse, longCurse));
                buff.DefaultLifeTime = 10f;
                var can = CanLogic(id, 1, out var use);
                UnityEventTools.AddPersistentListener(use.Next, Prefabs.HeroBuffAdder(can.RuntimeLogic, buff).Execute);
            }
        }

        /// <summary>
        /// A debug start into the first run's first fight (the grunt's waves alone) whose main node is
        /// the item shop and side node the can stall: cleared, they come out left and right of the map friend.
        /// </summary>
        static HyDebugCombatSO CanStallDebug(HyTheme theme)
        {
            var debug = ScriptableObject.CreateInstance<HyDebugCombatSO>();
            debug.name = "HyDebugCombat_CanStall";
            debug.RunSO = FirstRun;
            debug.MapMainNodeType = MapMainNodeType.Item;
            debug.MapSideNodeType = MapSideNodeType.CanStall;
            debug.WaveGroupPool = new[] { theme.NormalCombatConfig.WaveTribes[0] };
            debug.GuestTribePool = new CombatTribe[0];
            debug.PickSpawnWrappers = new PickSpawnWrapper[0];
            return debug;
        }

        /// <summary>A can of the stall at this price, with an icon and its use's events (checking nothing).</summary>
        static StaticDataPerk CanLogic(int id, int price, out RlEventCan use)
        {
            var can = Perk(id, PerkType.Can);
            can.Price = price;
            can.Icon = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
            can.RuntimeLogic = Prefabs.Blank("CanLogic_" + can.PerkKey);
            use = can.RuntimeLogic.AddComponent<RlEventCan>();
            use.Check = new UnityEngine.Events.UnityEvent();
            use.Next = new UnityEngine.Events.UnityEvent();
            return can;
        }

        /// <summary>The small bun (pick 3): a drop that restores 30 hp when picked up.</summary>
        static void BunSmall()
        {
            string key = KeyOf(typeof(StaticDataPkPick), StaticDataPkPick.BunSmall);
            if (Resources.Load<StaticDataPick>("StaticDataPick/StaticDataPick_" + key))
            {
                return;
            }
            var bun = Asset<StaticDataPick>("StaticDataPick", key);
            bun.Id = StaticDataPkPick.BunSmall;
            bun.PickKey = key;
            bun.Type = global::PickType.Drop;
            bun.TitleKey = "pick_" + key;
            bun.SfxOnConsume = new AK.Wwise.Event();
            var logic = Prefabs.Blank("PickLogic_" + key);
            var restore = logic.AddComponent<RlRestoreHlbHp>();
            restore.RestorationAmount = 30;
            Prefabs.OnPickConsumed(logic, restore.Execute);
            bun.RuntimeLogic = logic;
        }
    }

    public static partial class Prefabs
    {
        /// <summary>A curse buff's logic: every interval of its life, RlHlbCurse at the nearest enemy.</summary>
        public static GameObject HlbCurseLogic(string key, float interval, GameObject curse, GameObject longCurse)
        {
            var go = Prefab("BuffLogic_" + key);
            var tick = go.AddComponent<RlEventBuffInterval>();
            tick.Interval = interval;
            tick.Next = new UnityEngine.Events.UnityEvent();
            var spit = go.AddComponent<RlHlbCurse>();
            spit.CreateLogicNormal = ScriptableObject.CreateInstance<CreateLogic>();
            spit.CreateLogicNormal.CreateList[0].SpellPrefab = curse;
            spit.CreateLogicLong = ScriptableObject.CreateInstance<CreateLogic>();
            spit.CreateLogicLong.CreateList[0].SpellPrefab = longCurse;
            UnityEventTools.AddPersistentListener(tick.Next, spit.Execute);
            return go;
        }

        /// <summary>The curse: a hero spell that homes on its target and hurts the first enemy it meets.</summary>
        public static GameObject BuildHuangCurse(string name, float lifeTime)
        {
            var go = HeroSpell(name, true);
            var box = Build.Child<BoxCollider2D>("HitBox", go.transform);
            box.size = new Vector2(0.5f, 0.5f);
            box.gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentMovement>(go).TeleportWhenUnder0 = false;
            Build.AddFilled<ActorComponentCreatable>(go);
            Build.AddFilled<HuangCurse>(go).LifeTime = lifeTime;
            return go;
        }
    }
}
