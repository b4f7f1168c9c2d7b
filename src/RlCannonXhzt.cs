using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// Refills the cannon to its current max shells.
/// </summary>
public class RlCannonXhzt : MonoBehaviour
{
    public void Execute()
    {
        // Buff logic 5 is assumed present; the out value is used without checking the lookup.
        BattleLogic.Instance.HuangLaoBing.AcBuff.TryGetBuffLogic(
            5,
            out RlWeaponCannonReloading reloadingLogic
        );
        reloadingLogic.CurrentShellCount = reloadingLogic.CurrentMaxShellCount();
    }
}
