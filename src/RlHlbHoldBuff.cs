/*
 * Every frame, re-adds BuffToBeAdd to the HLB whenever it is missing, keeping the buff present
 * while this component is enabled.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlHlbHoldBuff : MonoBehaviour
{
    public StaticDataBuff BuffToBeAdd;
    
    private float _timer;

    private void Update()
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        if (!hlb.AcBuff.HasBuff(BuffToBeAdd))
        {
            hlb.AcBuff.AddBuff(BuffToBeAdd);
        }
    }
}
