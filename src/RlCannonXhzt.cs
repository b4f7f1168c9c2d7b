/*
 * Refills HuangLaoBing's cannon: when buff 5 resolves to RlWeaponCannonReloading logic, its
 * current shell count is set to its current maximum.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlCannonXhzt : MonoBehaviour
{
    public void Execute()
    {
        // Does nothing when buff 5 is absent.
        if (!BattleLogic.Instance.HuangLaoBing.AcBuff.TryGetBuffLogic(
            5,
            out RlWeaponCannonReloading reloadingLogic
        ))
            return;
        reloadingLogic.CurrentShellCount = reloadingLogic.CurrentMaxShellCount();
    }
}
