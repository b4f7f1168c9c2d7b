/*
 * Returns DefaultValue unless the character holds UltBuff. In that case the modified UltLevel
 * picks an entry from OverrideValue.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public abstract class RlUltOverride<T> : MonoBehaviour
    {
        public StaticDataBuff UltBuff;
        public T DefaultValue;
        public T[] OverrideValue;

        public T GetValue()
        {
            if (!BattleLogic.Instance.HuangLaoBing.AcBuff.HasBuff(UltBuff))
            {
                return DefaultValue;
            }

            // Level 2 maps to index 0 and level 3 to index 1. Levels below 2, or past the end of
            // the array, fall back to DefaultValue.
            int index = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.UltLevel).GetModifiedValue() - 2;
            if (index < 0 || index >= OverrideValue.Length)
            {
                return DefaultValue;
            }

            return OverrideValue[index];
        }
    }
}
