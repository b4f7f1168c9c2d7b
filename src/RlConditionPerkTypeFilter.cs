/*
 * Fires Next when the pulled runtime perk's static data has the configured PerkType.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlConditionPerkTypeFilter : MonoBehaviour
{
    public PerkType PerkType;

    public FlowInput2<RuntimePerk> Perk;

    public UnityEngine.Events.UnityEvent Next;

    public void Check()
    {
        if (Perk.Pull().StaticData.Type == PerkType)
            Next.Invoke();
    }
}
