/*
 * Fires each listed Output whose RequirePerk is acquired, and a missing perk fires nothing.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlConditionHasPerkFormal : MonoBehaviour
{
    [SerializeField] private Wrapper[] Pairs;

    public void Check()
    {
        // Pairs are independent, so holding two of three listed perks fires two outputs in array
        // order.
        foreach (var pair in Pairs)
        {
            if (PerkSystem.Instance.HasPerk(pair.RequirePerk))
            {
                pair.Output.Invoke();
            }
        }
    }

    [System.Serializable]
    private class Wrapper
    {
        public StaticDataPerk RequirePerk;

        public UnityEngine.Events.UnityEvent Output;
    }
}
