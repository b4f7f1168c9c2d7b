/*
 * Editor-made asset describing one element: display key, icon, modified attribute, damage type,
 * damage per level, price and bargain costs. AutoFill and InitBargainCost derive the damage table
 * and the bargain costs from the other fields.
 */
using UnityEngine;
using ALRARO.VeldaRia;

[CreateAssetMenu(menuName = "VeldaRia / Table / Element")]
public class StaticDataElement : ScriptableObject
{
    public string TitleKey;
    public Sprite Icon;
    public StaticDataAttribute AttributeToBeModify;
    public DamageType DamageType;

    /// <summary>
    /// Index 0 is level 0 and always holds 0, and indexes 1 to LevelCount hold the per-level
    /// values.
    /// </summary>
    public int[] DamageAmount;

    public float BargainCostDelta;
    public float BargainCostBase;

    public int LevelCount = 8;

    [Range(0.5f, 2)]
    public float ExponentialFactor = 1;
    public float MinValue = 10;
    public float MaxValue = 20;
    public int Price = 20;

    /// <summary>
    /// The table is rebuilt with LevelCount + 1 entries. Each curve value is scaled by 100 and
    /// floored, so 10.5 becomes 1050.
    /// </summary>
    public void AutoFill()
    {
        DamageAmount = new int[LevelCount + 1];
        DamageAmount[0] = 0;
        float[] result = GeneratorUtils.GenerateExponentialCurve(MinValue, MaxValue, LevelCount, ExponentialFactor);
        for (int i = 0; i < LevelCount; i++)
        {
            DamageAmount[i + 1] = Mathf.FloorToInt(result[i] * 100);
        }
    }

    /// <summary>
    /// A price of 20 gives a base of 2 and a delta of 1.
    /// </summary>
    public void InitBargainCost()
    {
        BargainCostBase = Price * 0.1f;
        BargainCostDelta = Price * 0.05f;
    }
}
