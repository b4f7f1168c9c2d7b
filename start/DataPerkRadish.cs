using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// LuoBo's radishes: his stomp perk (LbStomp) fills the hero's radish stacks on acquire
    /// (RlResupplyRadish, RadishCount's capacity of 3) and at each stomp (OnHlbStomp) spends one to throw a
    /// seed (RlRunCreateLogicOnActor consuming RadishCount); the seed lands, grows, pops into a radish
    /// that seeks an enemy and bursts for the radish damage (RadishController). Below capacity the
    /// stacks reload (RlReloadRadish adds RadishReloading; as it times out it adds a stack back). The
    /// pair perk LbJ spins the radishes and makes them seek faster (RadishController checks it, as it
    /// checks XBR1 for bigger radishes).
    /// </summary>
    public static partial class Data
    {
        static void RegisterPerkRadish()
        {
            Resources.Load<StaticDataAttribute>("StaticDataAttribute/StaticDataAttribute_DamageRadish").InitialValue = 300;
            var count = SurroundBuff("RadishCount", Prefabs.NodePrefab<RlReloadRadish>("BuffLogic_RadishCount"));
            count.DefaultStackCapacity = 3;
            count.ShowStackCount = true;
            var reloading = SurroundBuff("RadishReloading", Prefabs.RadishReloadingLogic(count));
            reloading.DefaultLifeTime = 2f;
            DataStorePerkAsset(StaticDataPkPerk.LbStomp).RuntimeLogic = Prefabs.RadishStompLogic(count);
        }
    }

    public static partial class Prefabs
    {
        /// <summary>RadishReloading's logic: as it times out, a radish stack on the hero.</summary>
        public static GameObject RadishReloadingLogic(StaticDataBuff count)
        {
            var go = Prefab("BuffLogic_RadishReloading");
            var add = HeroBuffAdder(go, count);
            var timeout = go.AddComponent<RlEventBuffTimeout>();
            timeout.OnTimeout = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(timeout.OnTimeout, add.Execute);
            return go;
        }

        /// <summary>LbStomp's logic: the stacks filled on acquire; at each stomp a seed for a stack.</summary>
        public static GameObject RadishStompLogic(StaticDataBuff count)
        {
            var go = Prefab("PerkLogic_LbStomp");
            var resupply = go.AddComponent<RlResupplyRadish>();
            UnityEventTools.AddPersistentListener(AcquireEvents(go).OnAcquire, resupply.Execute);
            var create = CreateOnHero(go, BuildRadish());
            create.ConsumeBuff = count;
            UnityEventTools.AddPersistentListener(OnChannel(go, EventChannelBus.Lib.OnHlbStomp), create.Execute);
            return go;
        }

        /// <summary>The pooled radish: its seed, its radish and its growth bar, and a radish burst.</summary>
        static GameObject BuildRadish()
        {
            var go = HeroSpell("Radish", false);
            Build.Child<BoxCollider2D>("HitBox", go.transform).gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentCreatable>(go);
            Build.Child<Animator>("Animator", go.transform);
            var radish = Build.AddFilled<RadishController>(go);
            radish.XSpeed = 3;
            radish.XDampTime = 0.3f;
            radish.TriggerRange = 8;
            radish.TrackingSpeed = 5;
            radish.LbJTrackingSpeed = 10;
            radish.SteeringForce = 20;
            var burst = BuildHuangExplosion();
            burst.name = "ExplosionRadish";
            burst.GetComponent<Explosion>().DamageType = DamageType.Radish;
            burst.GetComponent<Explosion>().IgnoreHlb = true;
            radish.ExplosionCreateLogic = ScriptableObject.CreateInstance<CreateLogic>();
            radish.ExplosionCreateLogic.CreateList[0].SpellPrefab = burst;
            return go;
        }
    }
}
