/*
 * Swaps one perk for another, removing From before acquiring To.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlExchangeItem : MonoBehaviour
{
    public StaticDataPerk From;
    public StaticDataPerk To;

    public void Execute()
    {
        PerkSystem.Instance.RemovePerk(From);
        PerkSystem.Instance.AcquirePerk(To);
    }
}
