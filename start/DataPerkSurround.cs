using ALRARO.VeldaRia;
using TMPro;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Two perks whose buffs spawn helpers. The DongYu costume's perk (Costume_DongYu_1) gives the hero a DongYu can (buff
    /// Can_Dyzh0, three drones a stack) and the DongYuSurround buff, whose logic keeps that many
    /// HuangDongYu drones circling him and shooting the nearest enemy; removing the perk takes the can
    /// back, the surround counts none, clears its drones and ends itself. DaKui's passive (DkPassive, a
    /// tavern perk) gives the
    /// ForeheadMemory buff: the hero's defence grows for 6 s, then (or when he is hurt) a
    /// ForeheadController winds up behind him and strikes the nearest enemy. The tough forehead
    /// (the game's perk 316, which the buff's logic asks for) raises the defence cap to 150.
    /// </summary>
    public static partial class Data
    {
        public const int PerkDongYuSurround = StaticDataPkPerk.Costume_DongYu_1;
        public const int PerkForehead = StaticDataPkPerk.DkPassive;
        public const int ForeheadDamage = 40;

        static void RegisterPerkSurround()
        {
            var can = SurroundBuff("Can_Dyzh0", Prefabs.SurroundIntLogic("Can_Dyzh0", 3));
            can.DefaultStackCapacity = 3;
            SurroundBuff("Can_Dyzh1", Prefabs.SurroundIntLogic("Can_Dyzh1", 1));
            var surround = SurroundBuff("DongYuSurround", Prefabs.DongYuSurroundLogic());
            // On acquire the can and the surround on the hero; on remove the can back, and with no can
            // counting drones the surround ends itself.
            var dongYuLogic = Prefabs.BuffStackPerkLogic("Costume_DongYu_1", can, 1);
            UnityEventTools.AddPersistentListener(dongYuLogic.GetComponent<RlEventAcquireThisPerk>().OnAcquire, Prefabs.HeroBuffAdder(dongYuLogic, surround).Execute);
            Perk(PerkDongYuSurround, PerkType.Costume).RuntimeLogic = dongYuLogic;
            // The costume's next levels: two and three cans.
            for (int level = 2; level <= 3; level++)
            {
                var logic = Prefabs.BuffStackPerkLogic("Costume_DongYu_" + level, can, level);
                UnityEventTools.AddPersistentListener(logic.GetComponent<RlEventAcquireThisPerk>().OnAcquire, Prefabs.HeroBuffAdder(logic, surround).Execute);
                Perk(PerkDongYuSurround + level - 1, PerkType.Costume).RuntimeLogic = logic;
            }

            Resources.Load<StaticDataAttribute>("StaticDataAttribute/StaticDataAttribute_DamageForehead").InitialValue = ForeheadDamage;
            var memory = SurroundBuff("ForeheadMemory", Prefabs.ForeheadLogic());
            memory.DefaultLifeTime = 6f;
            TavernPerk(PerkForehead, StaticDataPkHero.Dk).RuntimeLogic = Prefabs.BuffStackPerkLogic("DkPassive", memory, 1);
            // Sold as an exchange of the forehead (it needs it).
            Item(StaticDataPkPerk.ToughForehead, 25).PrerequisiteKeys = new[] { "DkPassive" };
        }

        /// <summary>The buff asset of this key, given its runtime logic and a silent add sound.</summary>
        static StaticDataBuff SurroundBuff(string key, GameObject logic)
        {
            var buff = Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_" + key);
            buff.RuntimeLogic = logic;
            buff.SfxOnAdd = new AK.Wwise.Event();
            return buff;
        }
    }

    public static partial class Prefabs
    {
        /// <summary>The forehead buff's loop effect (the barrier) shows the defence it gives in a text.</summary>
        static void FitSystemsForForehead(VfxManager vfx)
        {
            var ptr = vfx.VfxPtrLib.ForeheadBarrier;
            Build.Child<TextMeshPro>("DefenceText", vfx.VfxPrefabLib.Arr[ptr.Id].transform, false);
            Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_ForeheadMemory").VfxLoop = ptr;
        }

        /// <summary>A buff's logic that only holds a number (a can's drone count).</summary>
        public static GameObject SurroundIntLogic(string key, int value)
        {
            var go = Prefab("BuffLogic_" + key);
            go.AddComponent<RlSimpleInt>().IntValue = value;
            return go;
        }

        /// <summary>The surround buff's logic: it creates the drones round the hero.</summary>
        public static GameObject DongYuSurroundLogic()
        {
            var go = Prefab("BuffLogic_DongYuSurround");
            var surround = go.AddComponent<RlDongYuSurround>();
            surround.CreateLogicToBeRun = ScriptableObject.CreateInstance<CreateLogic>();
            surround.CreateLogicToBeRun.CreateList[0].SpellPrefab = BuildHuangDongYu();
            return go;
        }

        /// <summary>A drone: a hero spell that circles him and shoots a small bullet at the nearest enemy.</summary>
        static GameObject BuildHuangDongYu()
        {
            var go = HeroSpell("HuangDongYu", false);
            go.GetComponent<ActorComponentBase>().DestroyOnStageDestroyed = false;
            Build.AddFilled<ActorComponentCreatable>(go);
            var dongyu = Build.AddFilled<HuangDongYu>(go);
            dongyu.ShootCreateLogic = ScriptableObject.CreateInstance<CreateLogic>();
            var shot = dongyu.ShootCreateLogic.CreateList[0];
            shot.SpellPrefab = BulletBase("BulletDongYu", new Vector2(0.5f, 0.5f), 30).gameObject;
            shot.MinSpeed = shot.MaxSpeed = 20;
            return go;
        }

        /// <summary>The forehead buff's logic: it creates the forehead that strikes back.</summary>
        public static GameObject ForeheadLogic()
        {
            var go = Prefab("BuffLogic_ForeheadMemory");
            var forehead = go.AddComponent<RlForehead>();
            forehead.CreateLogicToBeRun = ScriptableObject.CreateInstance<CreateLogic>();
            forehead.CreateLogicToBeRun.CreateList[0].SpellPrefab = BuildForehead();
            return go;
        }

        /// <summary>The forehead: a hero spell with its sprite (and the old soldier's, for perk 244).</summary>
        static GameObject BuildForehead()
        {
            var go = HeroSpell("Forehead", false);
            Build.AddFilled<ActorComponentCreatable>(go);
            var forehead = Build.AddFilled<ForeheadController>(go);
            forehead.OnHit = new UnityEngine.Events.UnityEvent();
            forehead.LbRenderer.gameObject.SetActive(false);
            return go;
        }
    }
}
