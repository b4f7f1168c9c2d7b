using System.Collections.Generic;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.Events;

namespace Start
{
    public static partial class Data
    {
        /// <summary>
        /// The shame-meter (Jiong) combat events: the table's hate events whose effect the game's code
        /// runs where it checks for them (a blank RlEventCombatEvent is their logic), each lasting one
        /// stage. An event numbered 1–3 (Bad_Kbc1 … Bad_Kbc3) comes at that hate level and shares its
        /// mutex key with its siblings; the others come at any level.
        /// </summary>
        static void RegisterCombatEvents()
        {
            int[] ids =
            {
                StaticDataPkCombatEvent.Bad_Ghzj1, StaticDataPkCombatEvent.Bad_Ghzj2, StaticDataPkCombatEvent.Bad_Jzfz,
                StaticDataPkCombatEvent.Bad_Kbc1, StaticDataPkCombatEvent.Bad_Kbc2, StaticDataPkCombatEvent.Bad_Kbc3,
                StaticDataPkCombatEvent.Bad_Map, StaticDataPkCombatEvent.Bad_Nochoice, StaticDataPkCombatEvent.Bad_Rmjl,
                StaticDataPkCombatEvent.Neutral_Jxxt, StaticDataPkCombatEvent.Neutral_Xzxt,
                StaticDataPkCombatEvent.SHRINK_AIR_BURST, StaticDataPkCombatEvent.EXPAND_AIR_BURST, StaticDataPkCombatEvent.CUT_ONE_LEG,
                StaticDataPkCombatEvent.TARGET_RECOVERY_NO_DELAY, StaticDataPkCombatEvent.ForceToWearHat,
                StaticDataPkCombatEvent.CobblestoneRoadII, StaticDataPkCombatEvent.HydrangeaTimeII, StaticDataPkCombatEvent.EnemyInjuryValue,
            };
            foreach (int id in ids)
            {
                JiongEvent(id);
            }
        }

        /// <summary>
        /// The table's Jiong event of this id, lasting one stage, and its logic prefab with its start
        /// and end events (a blank logic until nodes listen to them).
        /// </summary>
        static RlEventCombatEvent JiongEvent(int id)
        {
            string key = KeyOf(typeof(StaticDataPkCombatEvent), id);
            string stem = key.TrimEnd('1', '2', '3');
            int level = stem.Length < key.Length && key.StartsWith("Bad") ? key[^1] - '0' : 0;
            return CombatEvent(key, id, StaticDataCombatEvent.CombatEventType.Jiong,
                key.StartsWith("Neutral") ? StaticDataCombatEvent.ColorTypeEnum.Good : StaticDataCombatEvent.ColorTypeEnum.Bad,
                new[] { stem },
                new StaticDataCombatEvent.LifeTimeInfo { HateLevelMin = level > 0 ? level : 1, HateLevelMax = level > 0 ? level : 3 });
        }

        /// <summary>The table's combat event of this key and its logic prefab with its start and end events.</summary>
        static RlEventCombatEvent CombatEvent(string key, int id, StaticDataCombatEvent.CombatEventType type,
            StaticDataCombatEvent.ColorTypeEnum color, string[] mutexKeys, StaticDataCombatEvent.LifeTimeInfo lifeTime)
        {
            var evt = Asset<StaticDataCombatEvent>("StaticDataCombatEvent", key);
            evt.Id = id;
            evt.EventKey = key;
            evt.AutoSetKey();
            evt.EventType = type;
            evt.Enable = true;
            evt.ColorType = color;
            evt.MutexKeys = mutexKeys;
            evt.LifeTimeInfos = new List<StaticDataCombatEvent.LifeTimeInfo> { lifeTime };
            // The logic prefabs sit under the inactive prefab root, so they never wake; clones come out active.
            var logic = Prefabs.Blank("CombatEvent_" + key);
            var rl = logic.AddComponent<RlEventCombatEvent>();
            rl.EventStart = new UnityEvent();
            rl.EventEnd = new UnityEvent();
            evt.RuntimeLogic = logic;
            return rl;
        }
    }
}
