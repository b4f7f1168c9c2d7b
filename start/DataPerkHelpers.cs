using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// A perk whose runtime logic listens to an event channel and spawns a helper: the hammer perk
    /// (Uni_Dhj) spins a DaChui around the hero each time he is hurt (OnHlbGotHurt); removing the perk drops its
    /// logic and with it the listener.
    /// </summary>
    public static partial class Data
    {
        public const int PerkHammer = StaticDataPkPerk.Uni_Dhj;

        static void RegisterPerkHelpers()
        {
            Item(PerkHammer, 25).RuntimeLogic = Prefabs.HammerPerkLogic();
            RegisterPerkSword();
        }
    }

    public static partial class Prefabs
    {
        /// <summary>A perk's logic that gives the hero stacks of the buff on acquire and takes them back on remove.</summary>
        public static GameObject BuffStackPerkLogic(string key, StaticDataBuff buff, int stacks)
        {
            var go = Prefab("PerkLogic_" + key);
            var add = HeroBuffAdder(go, buff);
            add.StackCount = stacks;
            var events = AcquireEvents(go);
            UnityEventTools.AddPersistentListener(events.OnAcquire, add.Execute);
            UnityEventTools.AddPersistentListener(events.OnRemove, add.Undo);
            return go;
        }

        /// <summary>A logic node that adds the buff to the hero.</summary>
        public static RlAddBuff HeroBuffAdder(GameObject go, StaticDataBuff buff)
        {
            var hlb = go.AddComponent<RlGetHlb>();
            var add = go.AddComponent<RlAddBuff>();
            add.Actor = new FlowInput2<ActorComponentBase> { Source = hlb, MemberName = nameof(RlGetHlb.GetHlbAcBase) };
            add.BuffToBeAdd = buff;
            add.SetupBuff = new UnityEngine.Events.UnityEvent();
            return add;
        }

        /// <summary>The events of a perk's acquire and remove, on its logic.</summary>
        internal static RlEventAcquireThisPerk AcquireEvents(GameObject go)
        {
            var events = go.AddComponent<RlEventAcquireThisPerk>();
            events.OnAcquire = new UnityEngine.Events.UnityEvent();
            events.OnRemove = new UnityEngine.Events.UnityEvent();
            return events;
        }

        /// <summary>The hammer perk's logic: on the hero's hurt channel, run the DaChui create logic on him.</summary>
        public static GameObject HammerPerkLogic() => ChannelCreatePerkLogic("Hammer", EventChannelBus.Lib.OnHlbGotHurt, BuildDaChui());

        /// <summary>A perk's logic: on the channel, run the spell's create logic on the hero.</summary>
        public static GameObject ChannelCreatePerkLogic(string key, EventChannelSO channel, GameObject spell)
        {
            var go = Prefab("PerkLogic_" + key);
            var hlb = go.AddComponent<RlGetHlb>();
            var create = go.AddComponent<RlRunCreateLogicOnActor>();
            create.CreateLogicToBeRun = ScriptableObject.CreateInstance<CreateLogic>();
            create.CreateLogicToBeRun.CreateList[0].SpellPrefab = spell;
            create.CreateOwner = new FlowInput2<ActorComponentBase> { Source = hlb, MemberName = nameof(RlGetHlb.GetHlbAcBase) };
            create.OnSpawn = new UnityEngine.Events.UnityEvent();
            var listener = go.AddComponent<RlEventChannelSOListener>();
            listener.EventChannelSOArr = new[] { channel };
            listener.OnEvent = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(listener.OnEvent, create.Execute);
            return go;
        }

        /// <summary>The spinning hammer: a hero spell that follows him, hits enemies and goes after 8 s.</summary>
        static GameObject BuildDaChui()
        {
            var go = HeroSpell("DaChui", false);
            var box = Build.Child<BoxCollider2D>("HitBox", go.transform);
            box.size = new Vector2(2, 0.5f);
            box.gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentCreatable>(go);
            var hammer = go.AddComponent<DaChui>();
            hammer.SimpleRotate = Build.Child<_VeldaRia.Scripts.SimpleRotate>("Rotate", go.transform);
            return go;
        }
    }
}
