/*
 * Gives HuangLaoBing a saiyan bonus that grows as its health falls, on top of a base of 500.
 */
using EvroVel.Tool;
using UnityEngine;
using ALRARO.VeldaRia;

public class RlAddSaiyanToHlbBdzh : MonoBehaviour
{
    public void Execute()
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        // The health ratio is remapped from 0..1 onto MaxHp..0, so with MaxHp 1000 at 25% health
        // the result is 750 + 500 = 1250, truncated to an int.
        var amount = (int)(Utility.Remap(hlb.AcHp.HpRatio01, 0f, 1f, hlb.AcHp.MaxHp, 0f) + 500f);
        hlb.AcHp.ApplySaiyan(hlb.AcHp.CurrentSaiyanPoint + amount);
    }
}
