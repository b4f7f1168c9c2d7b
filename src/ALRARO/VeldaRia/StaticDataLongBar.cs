/*
 * Long bar definition asset that ties display data and a buff to a per-level price list.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / LongBar")]
    public class StaticDataLongBar : ScriptableObject
    {
        private const string BUFF_KEY_PATTERN = "LongBar{0}";
        
        public int Id;
        
        public string LongBarKey;

        public int DisplayOrder;

        /// <summary>
        /// Data saved under the name Title still loads here.
        /// </summary>
        [FormerlySerializedAs("Title")]
        public string TitleKey;

        [FormerlySerializedAs("Desc")]
        public string DescKey;

        public Sprite Icon;

        [FormerlySerializedAs("Enable")]
        public bool Enabled = true;

        public StaticDataBuff BuffToBeAdd;

        public int[] PriceByLevel;

        /// <summary>
        /// One price per level, so three prices make 3 the maximum level.
        /// </summary>
        public int MaxLevel => PriceByLevel.Length;
    }
}
