using System.Collections.Generic;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.Events;

namespace Start
{
    public static partial class Data
    {
        /// <summary>
        /// Three shame-meter (Jiong) combat events, for hate levels 1 to 3, each lasting one
        /// stage, with their own mutex key; the runtime logic is a blank RlEventCombatEvent.
        /// </summary>
        static void RegisterCombatEvents()
        {
            string[] keys = { "EnemyMore", "EnemyFaster", "EnemyStronger" };
            // The logic prefabs sit under an inactive kept folder, so they never wake; clones come out active.
            var folder = new GameObject("CombatEventLogic");
            folder.SetActive(false);
            Object.DontDestroyOnLoad(folder);
            for (int i = 0; i < keys.Length; i++)
            {
                var evt = Asset<StaticDataCombatEvent>("StaticDataCombatEvent", keys[i]);
                evt.Id = i + 1;
                evt.EventKey = keys[i];
                evt.AutoSetKey();
                evt.EventType = StaticDataCombatEvent.CombatEventType.Jiong;
                evt.Enable = true;
                evt.ColorType = StaticDataCombatEvent.ColorTypeEnum.Bad;
                evt.MutexKeys = new[] { keys[i] };
                evt.LifeTimeInfos = new List<StaticDataCombatEvent.LifeTimeInfo>
                {
                    new StaticDataCombatEvent.LifeTimeInfo { HateLevelMin = 1, HateLevelMax = 3 },
                };
                var logic = new GameObject("CombatEvent_" + keys[i]);
                logic.transform.SetParent(folder.transform, false);
                var rl = logic.AddComponent<RlEventCombatEvent>();
                rl.EventStart = new UnityEvent();
                rl.EventEnd = new UnityEvent();
                evt.RuntimeLogic = logic;
            }
        }
    }
}
