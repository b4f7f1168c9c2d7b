/*
 * Fires one of two events for each perk in a list, depending on whether PerkSystem reports it as
 * acquired.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlConditionHasPerkBranch : MonoBehaviour
{
    [SerializeField] private Wrapper[] Pairs;

    public void Check()
    {
        // Every pair fires exactly one of its two events per Check, in array order, so n pairs
        // produce n invocations.
        foreach (var pair in Pairs)
        {
            if (PerkSystem.Instance.HasPerk(pair.Perk))
            {
                pair.TrueOutput.Invoke();
            }
            else
            {
                pair.FalseOutput.Invoke();
            }
        }
    }

    /// <summary>
    /// Each entry holds one perk and the events for the held and missing cases.
    /// </summary>
    [System.Serializable]
    private class Wrapper
    {
        public StaticDataPerk Perk;

        public UnityEngine.Events.UnityEvent TrueOutput;

        public UnityEngine.Events.UnityEvent FalseOutput;
    }
}
