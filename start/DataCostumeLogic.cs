using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;

namespace Start
{
    /// <summary>
    /// The costumes' own logic, a graph of the game's nodes on each tier's perk (tier n of 1..3):
    /// Sports turns speed into critical rate (RlCostumeSports); Toad gives n more air jumps
    /// (RlAddHlbAirJump); Charge lets the hero move while charging (RlSetHlbLimitMovementWhenCharging);
    /// Can gives n more can slots (RlSetCanCapacity); Coin makes each coin count 1 + n/2 (RlSetHuangBiMultiplier,
    /// back to 1 when taken off; PerkMoreCoin on it); Bing drops n more bing picks at each fight's clear
    /// (RlAddStageBing at OnCombatStart). At each fight's start Curse sets down a HuangKuaiban that
    /// shoots curses at the nearest enemy for 10·n s, and LeiBian a lightning field that follows what the
    /// hero's LeiBian socket gives then (HlbLeiBianHelper: the socket at his head while the hat is on it, else
    /// the thrown hat; RlGetField, RlFieldSetFollow) and hits the enemies in it, harder a tier.
    /// </summary>
    public static partial class Data
    {
        static GameObject CostumeLogic(int id, string key)
        {
            int tier = key[^1] - '0';
            var go = Prefabs.Blank(key);
            switch (id)
            {
                case StaticDataPkCostume.Sports:
                    go.AddComponent<RlCostumeSports>();
                    break;
                case StaticDataPkCostume.Toad:
                    var jump = go.AddComponent<RlAddHlbAirJump>();
                    jump.AddJumpCount = tier;
                    OnAcquireAndRemove(go, jump.Execute, jump.Undo);
                    break;
                case StaticDataPkCostume.Charge:
                    var charge = go.AddComponent<RlSetHlbLimitMovementWhenCharging>();
                    OnAcquireAndRemove(go, charge.Execute, charge.Undo);
                    break;
                case StaticDataPkCostume.Can:
                    var cans = go.AddComponent<RlSetCanCapacity>();
                    cans.TargetCapacity = 3 + tier;
                    OnAcquireAndRemove(go, cans.Execute, cans.Undo);
                    break;
                case StaticDataPkCostume.Coin:
                    go.AddComponent<PerkMoreCoin>();
                    var more = go.AddComponent<RlSetHuangBiMultiplier>();
                    more.Multiplier = 1 + tier * 0.5f;
                    OnAcquireAndRemove(go, more.Execute, go.AddComponent<RlSetHuangBiMultiplier>().Execute);
                    break;
                case StaticDataPkCostume.Bing:
                    var bing = go.AddComponent<RlAddStageBing>();
                    bing.DeltaAmount = tier;
                    UnityEventTools.AddPersistentListener(Prefabs.OnChannel(go, EventChannelBus.Lib.OnCombatStart), bing.Execute);
                    break;
                case StaticDataPkCostume.Curse:
                    UnityEventTools.AddPersistentListener(Prefabs.OnChannel(go, EventChannelBus.Lib.OnCombatStart), Prefabs.CreateOnHero(go, Prefabs.BuildKuaiban(10 * tier)).Execute);
                    break;
                case StaticDataPkCostume.LeiBian:
                    var create = Prefabs.CreateOnHero(go, Prefabs.BuildLeiBianField(20 * tier));
                    var field = go.AddComponent<RlGetField>();
                    field.Actor = new FlowInput2<ActorComponentBase> { Source = create, MemberName = nameof(RlRunCreateLogicOnActor.SpawnedActor) };
                    var follow = go.AddComponent<RlFieldSetFollow>();
                    follow.FieldToBeSet = new FlowInput2<Field> { Source = field, MemberName = nameof(RlGetField.GetField) };
                    follow.FollowTarget = new FlowInput2<Transform> { Source = go.GetComponent<RlGetHlb>(), MemberName = nameof(RlGetHlb.GetLeiBianSocket) };
                    UnityEventTools.AddPersistentListener(create.OnSpawn, follow.Execute);
                    UnityEventTools.AddPersistentListener(Prefabs.OnChannel(go, EventChannelBus.Lib.OnCombatStart), create.Execute);
                    break;
            }
            return go;
        }

        static void OnAcquireAndRemove(GameObject go, UnityAction acquire, UnityAction remove)
        {
            var events = Prefabs.AcquireEvents(go);
            UnityEventTools.AddPersistentListener(events.OnAcquire, acquire);
            UnityEventTools.AddPersistentListener(events.OnRemove, remove);
        }
    }

    public static partial class Prefabs
    {
        /// <summary>The event of a listener to this channel on the logic.</summary>
        internal static UnityEvent OnChannel(GameObject go, EventChannelSO channel)
        {
            var listener = go.AddComponent<RlEventChannelSOListener>();
            listener.EventChannelSOArr = new[] { channel };
            listener.OnEvent = new UnityEvent();
            return listener.OnEvent;
        }

        /// <summary>A node that runs a create logic of this spell on the hero.</summary>
        internal static RlRunCreateLogicOnActor CreateOnHero(GameObject go, GameObject spell)
        {
            var create = go.AddComponent<RlRunCreateLogicOnActor>();
            create.CreateLogicToBeRun = ScriptableObject.CreateInstance<CreateLogic>();
            create.CreateLogicToBeRun.CreateList[0].SpellPrefab = spell;
            create.CreateOwner = new FlowInput2<ActorComponentBase> { Source = go.AddComponent<RlGetHlb>(), MemberName = nameof(RlGetHlb.GetHlbAcBase) };
            create.OnSpawn = new UnityEvent();
            return create;
        }

        /// <summary>The Curse costume's turret: it rests where it lands and shoots a curse at the nearest enemy in reach.</summary>
        internal static GameObject BuildKuaiban(float lifeTime)
        {
            var go = HeroSpell("HuangKuaiban", true);
            Build.AddFilled<ActorComponentMovement>(go).TeleportWhenUnder0 = false;
            Build.AddFilled<ActorComponentCreatable>(go);
            var kuaiban = Build.AddFilled<HuangKuaiban>(go);
            kuaiban.LifeTime = lifeTime;
            kuaiban.CreateLogic = ScriptableObject.CreateInstance<CreateLogic>();
            kuaiban.CreateLogic.CreateList[0].SpellPrefab = BuildHuangCurse("HuangCurseKuaiban", 5);
            return go;
        }

        /// <summary>The LeiBian costume's lightning: a 3×3 field, active until its fight ends, a hit each second on the enemies in it.</summary>
        internal static GameObject BuildLeiBianField(int damage)
        {
            var go = WbField("FieldLeiBian", new Vector2(3, 3), damage, 0, -1);
            go.GetComponent<ActorComponentBase>().ActorType = ActorType.HlbSpell;
            var field = go.GetComponent<Field>();
            field.HitActorType = new[] { ActorType.Enemy };
            field.HitInterval = 1;
            return go;
        }
    }
}
