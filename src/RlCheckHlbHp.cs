/*
 * Compares HuangLaoBing's health ratio against TargetRatio01 using the selected comparison and
 * fires OnEvent only when that comparison holds.
 */
using System;
using UnityEngine;
using ALRARO.VeldaRia;

public class RlCheckHlbHp : MonoBehaviour
{
    public enum CheckTypeEnum
    {
        GreaterThan,
        LowerThan,
        Equals
    }

    public CheckTypeEnum CheckType;
    public float TargetRatio01;
    /// <summary>
    /// This is the half-width of the Equals window, and the ratio must differ from the target by
    /// strictly less than it.
    /// </summary>
    public float EqualsTolerance = .1f;
    public UnityEngine.Events.UnityEvent OnEvent;

    public void Execute()
    {
        var sourceValue = BattleLogic.Instance.HuangLaoBing.AcHp.HpRatio01;
        // All three comparisons are strict: with a target of 0.5, GreaterThan needs a ratio above
        // 0.5, and Equals with a tolerance of 0.1 fires only for ratios strictly between 0.4 and
        // 0.6.
        var result = CheckType switch
        {
            CheckTypeEnum.GreaterThan => sourceValue > TargetRatio01,
            CheckTypeEnum.LowerThan => sourceValue < TargetRatio01,
            CheckTypeEnum.Equals => Mathf.Abs(sourceValue - TargetRatio01) < EqualsTolerance,
            _ => throw new ArgumentOutOfRangeException()
        };
        if (result)
        {
            OnEvent?.Invoke();
        }
    }
}
