using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// Drug component that raises one attribute through a named modifier and describes the before and
/// after values. Both members look up the attribute instance through AttributeSystem under
/// ModifierKey, so repeated consumes with the same key stack onto one modifier.
/// </summary>
public class RlDrugComponentAddAttribute: MonoBehaviour, IDrugComponent
{
    public StaticDataAttribute AttributeToBeModify;
    public int Amount;
    public bool AmountModifyByNumDivider;
    public string DescKey;
    public string ModifierKey = "drug";
    
    /// <summary>
    /// Adds Amount to the existing modifier under ModifierKey, or creates it with Amount; e.g. 200
    /// already set plus Amount 100 leaves 300.
    /// </summary>
    public void OnConsume()
    {
        var attribute = AttributeSystem.Instance.GetInstance(AttributeToBeModify);
        if (attribute.HasModifier(ModifierKey))
        {
            var amount = attribute.GetModifier(ModifierKey) + Amount;
            attribute.SetModifier(ModifierKey, amount);
        }
        else
        {
            attribute.SetModifier(ModifierKey, Amount);
        }
    }

    /// <summary>
    /// Previews the value that OnConsume would set, without applying it, and fills the localized
    /// template with the amount, the before text and the after text in that order.
    /// </summary>
    public string BuildDesc()
    {
        var attribute = AttributeSystem.Instance.GetInstance(AttributeToBeModify);
        var current = 0;
        if (attribute.HasModifier(ModifierKey))
        {
            current = attribute.GetModifier(ModifierKey);
        }
        var target = current + Amount;
        attribute.PreviewSetResult(ModifierKey, target, out var before, out var after);
        var beforeString = attribute.StaticData.ToDisplayText(before);
        var afterString = attribute.StaticData.ToDisplayText(after);
        // With the divider flag, an Amount of 300 shows as "3".
        var amountString = AmountModifyByNumDivider ? $"{Amount / 100f:0}" : $"{Amount}";
        return string.Format(LocalizationManager.Get(DescKey), amountString, beforeString, afterString);
    }
}
