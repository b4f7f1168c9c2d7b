/*
 * Returns the HuangLaoBing's current HP from its HP component, read fresh each call.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlGetHlbHp : MonoBehaviour
{
    public float GetValue()
    {
        return BattleLogic.Instance.HuangLaoBing.AcHp.CurrentHp;
    }
}
