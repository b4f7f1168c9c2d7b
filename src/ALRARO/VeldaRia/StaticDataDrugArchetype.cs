/*
 * Drug archetype definition asset naming a pool of possible effects, a slot count that defaults to
 * 2 and a lifetime that defaults to -1.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / DrugArchetype", fileName = "StaticDataDrugArchetype_DrugArchetypeKey")]
    public class StaticDataDrugArchetype : ScriptableObject
    {
        public int Id;
        
        public string DrugArchetypeKey;

        public string Title;

        public StaticDataDrugEffect[] EffectPool;

        public int SlotCount = 2;

        public int LifeTime = -1;
    }
}
