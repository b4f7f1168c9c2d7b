/*
 * Currency definition asset with a persistence flag, a starting amount, a HasMax flag and a Max
 * value.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / Money")]
    public class StaticDataMoney : ScriptableObject
    {
        public int Id;
        
        public string MoneyKey;

        public bool Persistent;

        public int InitialAmount;

        public bool HasMax;

        public int Max;
    }
}
