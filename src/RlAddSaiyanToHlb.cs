/*
 * Passes HuangLaoBing's current saiyan point plus Amount to ApplySaiyan, so 2000 current with the
 * default of 4000 passes 6000.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlAddSaiyanToHlb : MonoBehaviour
{
    public int Amount = 4000;

    public void Execute()
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        var amount = Amount;
        hlb.AcHp.ApplySaiyan(hlb.AcHp.CurrentSaiyanPoint + amount);
    }
}
