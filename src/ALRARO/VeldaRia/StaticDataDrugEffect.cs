/*
 * Drug effect definition asset with runtime logic, an icon, a price and two bargain cost values.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / DrugEffect", fileName = "StaticDataDrugEffect_DrugEffectKey")]
    public class StaticDataDrugEffect : ScriptableObject
    {
        public int Id;
        
        public string DrugEffectKey;

        public GameObject RuntimeLogic;

        public Sprite Icon;

        public int Price = 10;

        public float BargainCostBase;

        public float BargainCostDelta;

        /// <summary>
        /// Derives both bargain values from Price, overwriting them. Example: Price 10 gives a base
        /// of 1 and a delta of 0.5.
        /// </summary>
        private void InitBargainCost()
        {
            BargainCostBase = Price * 0.10f;
            BargainCostDelta = Price * 0.05f;
        }
    }
}
