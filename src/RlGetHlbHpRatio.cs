/*
 * Returns the HuangLaoBing's HpRatio01 value, read fresh from its HP component each call.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlGetHlbHpRatio : MonoBehaviour
{
    public float GetValue()
    {
        return BattleLogic.Instance.HuangLaoBing.AcHp.HpRatio01;
    }
}
