/*
 * Triggers the HuangLaoBing's explosion each time Execute is called.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlHuangExplosion : MonoBehaviour
{
    public void Execute()
    {
        BattleLogic.Instance.HuangLaoBing.CreateHuangExplosion();
    }
}
