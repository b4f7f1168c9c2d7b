using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The tavern's Jiao (hero J): his stomp perk (JStomp) puts a big foot down where the hero
    /// stomps (OnHlbStomp), which kicks the enemies and enemy spells under it for its life, each hit
    /// four times the foot damage (DamageFoot).
    /// </summary>
    public static partial class Data
    {
        static void RegisterPerkJiao()
        {
            Resources.Load<StaticDataAttribute>("StaticDataAttribute/StaticDataAttribute_DamageFoot").InitialValue = 50;
            TavernPerk(StaticDataPkPerk.JStomp, StaticDataPkHero.J).RuntimeLogic =
                Prefabs.ChannelCreatePerkLogic("JStomp", EventChannelBus.Lib.OnHlbStomp, Prefabs.BuildBigFoot());
        }
    }

    public static partial class Prefabs
    {
        /// <summary>The big foot: a pooled hero spell whose 3×3 hit box kicks what it overlaps.</summary>
        internal static GameObject BuildBigFoot()
        {
            var go = HeroSpell("BigFoot", false);
            var box = Build.Child<BoxCollider2D>("HitBox", go.transform);
            box.size = new Vector2(3, 3);
            box.gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentCreatable>(go);
            go.AddComponent<BigFoot>();
            return go;
        }
    }
}
