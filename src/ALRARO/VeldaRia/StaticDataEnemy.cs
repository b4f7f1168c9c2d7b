/*
 * Enemy definition asset holding the prefab, text keys, boss and wiki options, tags and a
 * per-level maximum-HP table.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / Enemy", fileName = "StaticDataEnemy_EnemyKey")]
    public class StaticDataEnemy : ScriptableObject
    {
        public int Id;
        
        public string EnemyKey;

        public ActorComponentEnemy Prefab;

        public string TitleKey;

        public string DescKey;

        public bool IsBoss;

        public string OverrideBossHelloKey0;

        public string OverrideBossHelloKey1;
        
        public bool IsWbHero;

        public List<int> LevelHpArr = new List<int>() { 1000 };

        [FormerlySerializedAs("ShowInWiki")]
        [Header("Wiki Options")]
        public bool ShowEnemyInWiki = true;
        
        public bool ShowTriviaInWiki;

        public string TriviaKey;

        public int WikiNumber;

        public Sprite PortraitSprite;

        public EnemyTagEnum[] EnemyTags = new EnemyTagEnum[0];

        /// <summary>
        /// True whenever the HP table holds anything other than exactly three entries.
        /// </summary>
        private bool LevelHpArrCountIsNot3() => LevelHpArr.Count != 3;

        /// <summary>
        /// Indexes past the end of the table reuse its last value: with {1000, 2000, 3000}, index 5
        /// gives 3000. The table must be non-empty and the index non-negative.
        /// </summary>
        public int GetMaxHp(int currentLevelIndex)
        {
            if (currentLevelIndex >= LevelHpArr.Count)
            {
                return LevelHpArr.Last();
            }

            return LevelHpArr[currentLevelIndex];
        }

        /// <summary>
        /// Overwrites both keys from EnemyKey, for example enemy_title_ followed by the key.
        /// </summary>
        public void AutoGenerateKeys()
        {
            TitleKey = "enemy_title_" + EnemyKey;
            DescKey = "enemy_desc_" + EnemyKey;
        }
    }
}
