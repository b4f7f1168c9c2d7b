using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Duzi's passive (DzPassive, a tavern perk) brings the helper LittleDuzi: acquiring it gives the hero a stack of the Duzi
    /// level buff (DzLevel), whose logic spawns LittleDuzi beside him when the buff is created. The
    /// passive exchanges into Duzi's pair item (DzDz, with it as prerequisite), which holds two stacks:
    /// the next level (bigger, more stamina, a wider burst). Removing a perk takes its stacks back;
    /// once the buff is gone LittleDuzi goes with it.
    /// </summary>
    public static partial class Data
    {
        public const int PerkDuzi = StaticDataPkPerk.DzPassive;
        public const int PerkDuziBigger = StaticDataPkPerk.DzDz;

        static void RegisterPerkDuzi()
        {
            var level = Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_DzLevel");
            level.RuntimeLogic = Prefabs.DuziLevelBuffLogic();
            level.DefaultStackCapacity = 2;
            level.ShowStackCount = true;
            level.SfxOnAdd = new AK.Wwise.Event();

            TavernPerk(PerkDuzi, StaticDataPkHero.Dz).RuntimeLogic = Prefabs.BuffStackPerkLogic("DzPassive", level, 1);
            var bigger = Item(PerkDuziBigger, 30);
            bigger.PrerequisiteKeys = new[] { "DzPassive" };
            bigger.RuntimeLogic = Prefabs.BuffStackPerkLogic("DzDz", level, 2);
        }
    }

    public static partial class Prefabs
    {
        /// <summary>The Duzi level buff's logic: when the buff is created, LittleDuzi is spawned at the hero.</summary>
        public static GameObject DuziLevelBuffLogic()
        {
            var go = Prefab("BuffLogic_DzLevel");
            var hlb = go.AddComponent<RlGetHlb>();
            var create = go.AddComponent<RlRunCreateLogicOnActor>();
            create.CreateLogicToBeRun = ScriptableObject.CreateInstance<CreateLogic>();
            create.CreateLogicToBeRun.CreateList[0].SpellPrefab = BuildLittleDuzi();
            create.CreateOwner = new FlowInput2<ActorComponentBase> { Source = hlb, MemberName = nameof(RlGetHlb.GetHlbAcBase) };
            create.OnSpawn = new UnityEngine.Events.UnityEvent();
            var onCreate = go.AddComponent<RlEventBuffCreate>();
            onCreate.Next = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(onCreate.Next, create.Execute);
            return go;
        }

        /// <summary>
        /// LittleDuzi: a flying hero spell that outlives the stage, with its body, movement, buffs and hurt, the sleep, stamina
        /// bar and fire parts its script shows, two levels, and its burst (the hero's explosion, which
        /// spares the hero and runs ExplosionLittleDuzi on each hit).
        /// </summary>
        static GameObject BuildLittleDuzi()
        {
            var go = HeroSpell("LittleDuzi", true);
            // He stays with the hero from stage to stage.
            go.GetComponent<ActorComponentBase>().DestroyOnStageDestroyed = false;
            Build.AddFilled<ActorComponentMovement>(go).TeleportWhenUnder0 = false;
            Build.AddFilled<ActorComponentCreatable>(go);
            Build.AddFilled<ActorComponentBuff>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            var duzi = Build.AddFilled<LittleDuzi>(go);
            duzi.AllLevelData = new[]
            {
                new LittleDuzi.Level(),
                new LittleDuzi.Level { TotalSt = 15, Scale = 1.5f, ExplosionRadius = 1, ExtraDamage = 200 },
            };
            duzi.ExplosionCreateLogic = ScriptableObject.CreateInstance<CreateLogic>();
            var burst = BuildHuangExplosion();
            burst.name = "ExplosionLittleDuzi";
            var explosion = burst.GetComponent<Explosion>();
            explosion.IgnoreHlb = true;
            explosion.OnHit = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(explosion.OnHit, burst.AddComponent<ExplosionLittleDuzi>().Execute);
            duzi.ExplosionCreateLogic.CreateList[0].SpellPrefab = burst;
            return go;
        }
    }
}
