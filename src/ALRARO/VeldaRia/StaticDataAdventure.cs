/*
 * Adventure definition asset holding display data, a stage prefab, pick spawns and per-difficulty
 * enemy tribe lists that expand into flat spawn lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class StaticDataAdventure : ScriptableObject
    {
        [System.Serializable]
        public class Wrapper
        {
            public TribePair[] AllTribes;

            public List<CombatTribe> GetTribes(float extraCountMultiplier)
            {
                List<CombatTribe> results = new List<CombatTribe>();
                foreach (TribePair pair in AllTribes)
                {
                    // Adds a rounded extra share for each pair. Example: Count 4 with multiplier
                    // 0.3 gives 4 + round(1.2) = 5 copies. RoundToInt rounds .5 to the even
                    // integer, so Count 5 at 0.5 gives 5 + 2 = 7.
                    int count = pair.Count + Mathf.RoundToInt(pair.Count * extraCountMultiplier);
                    for (int i = 0; i < count; i++)
                    {
                        results.Add(pair.Tribe);
                    }
                }

                return results;
            }
        }

        [System.Serializable]
        public class TribePair
        {
            public CombatTribe Tribe;

            public int Count;
        }

        public int Id;

        public string AdventureKey;

        public string TitleKey;

        public bool IsBossAdventure;

        public Sprite PortraitSprite;

        public GameObject StagePrefab;

        public Wrapper[] TribePairs;
        
        public PickSpawnWrapper[] Picks;

        public Wrapper Get(int difficultyLevel)
        {
            // Out-of-range difficulties fall back to the nearest entry, so difficulty 7 with three
            // entries picks index 2. At least one entry is required.
            difficultyLevel = Mathf.Clamp(difficultyLevel, 0, TribePairs.Length - 1);
            return TribePairs[difficultyLevel];
        }
    }
}
