using System.Collections.Generic;
using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;

namespace Start
{
    /// <summary>
    /// The picks the runs drop beside the bing: the lucky bag (a strange adventure's drop), which
    /// prepares one of the table's lucky bag events for the next stage (LuckyBag_N: N bing fall from
    /// the sky as it starts), and the hero's lightning poop, which his diarrhea leaves instead of the
    /// plain one while he holds one of the dance items (Cha, Mambo, Salsa): lightning strikes where
    /// it lands, lasts about it while it lies and strikes again when it is picked up or breaks.
    /// </summary>
    public static partial class Data
    {
        static void RegisterPickDrops()
        {
            var bing = Resources.Load<StaticDataPick>("StaticDataPick/StaticDataPick_Bing");
            var bags = new List<StaticDataCombatEvent>();
            Each(typeof(StaticDataPkCombatEvent), (key, id) =>
            {
                if (!key.StartsWith("LuckyBag_"))
                {
                    return;
                }
                var start = CombatEvent(key, id, StaticDataCombatEvent.CombatEventType.LuckyBag, StaticDataCombatEvent.ColorTypeEnum.Good,
                    new string[0], new StaticDataCombatEvent.LifeTimeInfo());
                var logic = start.gameObject;
                var sky = logic.AddComponent<RlGetCurrentTopCenterPos>();
                sky.RandomWidth = 8;
                var spawn = logic.AddComponent<RlSpawnPick>();
                spawn.PickToBeSpawn = bing;
                spawn.Count = int.Parse(key.Substring("LuckyBag_".Length));
                spawn.PointSource = new FlowInput2<Vector2> { Source = sky, MemberName = nameof(RlGetCurrentTopCenterPos.GetPos) };
                spawn.SetupPick = new UnityEvent();
                UnityEventTools.AddPersistentListener(start.EventStart, spawn.Execute);
                bags.Add(Resources.Load<StaticDataCombatEvent>("StaticDataCombatEvent/StaticDataCombatEvent_" + key));
            });

            var bag = DropPick(StaticDataPkPick.LuckyBag);
            var prepare = bag.RuntimeLogic.AddComponent<RlPrepareRandomCombatEvent>();
            prepare.CombatEvent = bags.ToArray();
            Prefabs.OnPickConsumed(bag.RuntimeLogic, prepare.Execute);

            var poop = DropPick(StaticDataPkPick.HlbLightningPoop);
            Prefabs.FitLightningPoop(poop.RuntimeLogic.AddComponent<RlHlbLightningPoopPick>());
            foreach (int dance in new[] { StaticDataPkPerk.Cha, StaticDataPkPerk.Mambo, StaticDataPkPerk.Salsa })
            {
                Item(dance, 20);
            }
        }

        /// <summary>A dropped pick of the table (StaticDataPkPick) with an empty logic for its nodes.</summary>
        static StaticDataPick DropPick(int id)
        {
            string key = KeyOf(typeof(StaticDataPkPick), id);
            var pick = Asset<StaticDataPick>("StaticDataPick", key);
            pick.Id = id;
            pick.PickKey = key;
            pick.Type = global::PickType.Drop;
            pick.TitleKey = "pick_" + key;
            pick.SfxOnConsume = new AK.Wwise.Event();
            pick.RuntimeLogic = Prefabs.Blank("PickLogic_" + key);
            return pick;
        }
    }

    public static partial class Prefabs
    {
        /// <summary>The lightning poop's strike (as it lands and as it goes) and the lightning lasting about it.</summary>
        internal static void FitLightningPoop(RlHlbLightningPoopPick lightning)
        {
            lightning.CreateLogicStart = SpellLogic("PoopStrike", LightningField("PoopStrike", 3, 0.1f), 0);
            lightning.CreateLogicLoop = SpellLogic("PoopLightning", LightningField("PoopLightning", 2, -1), 0);
            lightning.CreateLogicEnd = lightning.CreateLogicStart;
        }

        /// <summary>
        /// A hero's lightning field of this side that hits the enemies in it, once a second, for the
        /// active time (a negative one lasts until what it follows goes).
        /// </summary>
        static GameObject LightningField(string name, float side, float activeTime)
        {
            var go = WbField(name, new Vector2(side, side), 100, 0, activeTime);
            go.GetComponent<ActorComponentBase>().ActorType = ActorType.HlbSpell;
            var field = go.GetComponent<Field>();
            field.HitActorType = new[] { ActorType.Enemy };
            field.DamageType = DamageType.Lightning;
            field.HitInterval = 1;
            field.KillSelfWhenFollowNull = true;
            return go;
        }
    }
}
