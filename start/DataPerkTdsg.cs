using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The item Uni_Tdsg: on acquire it creates a field on the hero that RlTdsg keeps at his centre
    /// until the perk goes (then RlTdsg ends it). The field stays active: each second it hurts the
    /// enemies in it, pulls them in and adds them a shame point (FieldBlackHole), draws a chain to
    /// each (FieldChain, a ChainEffect), and its model grows to three times its size (FieldModelExpand).
    /// </summary>
    public static partial class Data
    {
        static void RegisterPerkTdsg()
        {
            Item(StaticDataPkPerk.Uni_Tdsg, 30).RuntimeLogic = Prefabs.TdsgPerkLogic();
        }
    }

    public static partial class Prefabs
    {
        /// <summary>The perk's logic: create the field on acquire and hand it to RlTdsg; end it on remove.</summary>
        public static GameObject TdsgPerkLogic()
        {
            var go = Prefab("PerkLogic_Uni_Tdsg");
            var hlb = go.AddComponent<RlGetHlb>();
            var create = go.AddComponent<RlRunCreateLogicOnActor>();
            create.CreateLogicToBeRun = ScriptableObject.CreateInstance<CreateLogic>();
            create.CreateLogicToBeRun.CreateList[0].SpellPrefab = BuildTdsgField();
            create.CreateOwner = new FlowInput2<ActorComponentBase> { Source = hlb, MemberName = nameof(RlGetHlb.GetHlbAcBase) };
            create.OnSpawn = new UnityEngine.Events.UnityEvent();
            var tdsg = go.AddComponent<RlTdsg>();
            tdsg.Source = new FlowInput2<ActorComponentBase> { Source = create, MemberName = nameof(RlRunCreateLogicOnActor.SpawnedActor) };
            UnityEventTools.AddPersistentListener(create.OnSpawn, tdsg.AddField);
            var events = AcquireEvents(go);
            UnityEventTools.AddPersistentListener(events.OnAcquire, create.Execute);
            UnityEventTools.AddPersistentListener(events.OnRemove, tdsg.DespawnAllFields);
            return go;
        }

        /// <summary>The hero's field: active until ended, a hit each second on the enemies in its 6×3 box.</summary>
        static GameObject BuildTdsgField()
        {
            var go = WbField("FieldTdsg", new Vector2(6, 3), 20, 0, -1);
            go.GetComponent<ActorComponentBase>().ActorType = ActorType.HlbSpell;
            go.GetComponent<ActorComponentBase>().DestroyOnStageDestroyed = false;
            var field = go.GetComponent<Field>();
            field.HitActorType = new[] { ActorType.Enemy };
            field.HitInterval = 1;
            var hole = go.AddComponent<FieldBlackHole>();
            hole.AttractSpeed = new FlowInput2<float>();
            hole.AttractSpeed.SetValueDirectly(5);
            go.AddComponent<FieldChain>().HitChainEffectPrefab = BuildChainEffect();
            go.AddComponent<FieldModelExpand>();
            return go;
        }

        /// <summary>A chain between two points: one line, no particles.</summary>
        static GameObject BuildChainEffect()
        {
            var go = Prefab("ChainEffect");
            var line = Build.Child<LineRenderer>("Line", go.transform);
            line.positionCount = 2;
            go.AddComponent<ChainEffect>().Lines = new[] { line };
            return go;
        }
    }
}
