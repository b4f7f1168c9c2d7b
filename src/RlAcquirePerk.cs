/*
 * Hands the perk pulled from its flow input to PerkSystem when executed.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlAcquirePerk : MonoBehaviour
{
    public FlowInput2<StaticDataPerk> Perk;
    public void Execute()
    {
        var perk = Perk.Pull();
        PerkSystem.Instance.AcquirePerk(perk);
    }
}
