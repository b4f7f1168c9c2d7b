/*
 * Costume definition asset whose upgrade levels each pair a perk with a description key and a
 * token cost.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / Costume")]
    public class StaticDataCostume : ScriptableObject
    {
        [System.Serializable]
        public class LevelEntry
        {
            public StaticDataPerk Perk;

            public string UpgradeDescKey;

            /// <summary>
            /// FormerlySerializedAs lets data saved under the older name Price still load into this
            /// field.
            /// </summary>
            [FormerlySerializedAs("Price")]
            public int UpgradeCostToken;
        }
        
        public int Id;
        
        public string CostumeKey;

        public int DisplayOrder;

        public Sprite Icon;

        public string TitleKey;

        public string DescKey;

        public RuntimeAnimatorController IconAnimationController;

        /// <summary>
        /// Data saved under the name Entries still loads here.
        /// </summary>
        [FormerlySerializedAs("Entries")]
        public LevelEntry[] LevelEntries;
    }
}
