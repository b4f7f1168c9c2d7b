/*
 * Combat event definition asset whose lifetimes depend on a hate level. Each LifeTimeInfo covers
 * an inclusive hate range and a random lifetime range, and the first entry whose range contains
 * the level is the one used.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    public class StaticDataCombatEvent : ScriptableObject
    {
        [System.Serializable]
        public class LifeTimeInfo
        {
            public int HateLevelMin = 1;

            public int HateLevelMax = 1;

            public int LifeTimeRandomMin = 1;

            public int LifeTimeRandomMax = 1;
        }

        public enum CombatEventType
        {
            Jiong,
            Diarrhea,
            Food,
            LuckyBag
        }

        public enum ColorTypeEnum
        {
            Bad,
            Good
        }


        public int Id;
        
        public string EventKey;

        public CombatEventType EventType;

        public GameObject RuntimeLogic;

        public bool Enable;

        public List<LifeTimeInfo> LifeTimeInfos;

        public string DescKey;

        public ColorTypeEnum ColorType;

        public string[] MutexKeys;

        public void AutoSetKey()
        {
            DescKey = "event_" + EventKey;
            DescKey = DescKey.ToLower();
        }

        public bool CheckHateLevel(int hateLevel)
        {
            // Overlapping ranges are allowed; any match makes this true.
            return LifeTimeInfos.FirstOrDefault((info) => hateLevel >= info.HateLevelMin && hateLevel <= info.HateLevelMax) != null;
        }

        /// <summary>
        /// Call only when CheckHateLevel is true, since no match leaves lifeTimeInfo null.
        /// </summary>
        public int GetLifeTime(int hateLevel)
        {
            LifeTimeInfo lifeTimeInfo = LifeTimeInfos.FirstOrDefault((info) => hateLevel >= info.HateLevelMin && hateLevel <= info.HateLevelMax);
            // Random.Range with integers excludes its upper bound, hence the +1: min 2 and max 4
            // yield 2, 3 or 4.
            return Random.Range(lifeTimeInfo.LifeTimeRandomMin, lifeTimeInfo.LifeTimeRandomMax + 1);
        }
        
        public int GetFirstAvailableLifeTime()
        {
            // Requires a non-empty list and reads only the first entry's minimum, ignoring the
            // hate level.
            return LifeTimeInfos[0].LifeTimeRandomMin;
        }
    }
}
