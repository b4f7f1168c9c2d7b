/*
 * Changes the jiong value by DeltaJiongPoint, 5 by default, and then plays one bounce on
 * HuangLaoBing's presentation.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlChangeJiong : MonoBehaviour
{
    public int DeltaJiongPoint = 5;

    public void Execute()
    {
        JiongSystem.Instance.ChangeJiongManually(DeltaJiongPoint);
        BattleLogic.Instance.HuangLaoBing.HlbPresentation.AnimationBounceOnce(1f, 1f);
    }
}
