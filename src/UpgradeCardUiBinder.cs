/*
 * Fills an upgrade card with an attribute's icon and a text line. The text shows the attribute's
 * value now and after DeltaLevel levels, as ElementSystem previews it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class UpgradeCardUiBinder : MonoBehaviour
{
    public StaticDataAttribute Attribute;
    public FlowInput2<int> DeltaLevel;
    
    [Header("Components")]
    public Image IconControl;
    public TextMeshProUGUI DescControl;
    
    [Multiline] 
    public string DescTemplate = "{0} <color=yellow><b>{1}</b></color> -> <color=yellow><b>{2}</b></color>";

    public void Refresh()
    {
        IconControl.sprite = Attribute.EscIcon;
        DescControl.text = BuildDesc();
    }

    private string BuildDesc()
    {
        var el = ElementSystem.Instance.GetElementByAttribute(Attribute);
        int deltaLevel = DeltaLevel.Pull();
        ElementSystem.Instance.PreviewAlterResult(el, deltaLevel, out int currentValue, out int futureValue);

        string title = LocalizationManager.Get(el.AttributeToBeModify.TitleKey);
        // Divides by 100 and truncates to one decimal: 1234 becomes 12.34, times 10 is 123.4,
        // floored to 123, shown as 12.3. Negatives round down, so -1234 gives -12.4.
        int currentValue10X = Mathf.FloorToInt((float)currentValue / 100 * 10);
        int futureValue10X = Mathf.FloorToInt((float)futureValue / 100 * 10);
        float currentValue10 = currentValue10X / 10f;
        float futureValue10 = futureValue10X / 10f;
        // Fills DescTemplate's {0} with the title, {1} with the current value and {2} with the
        // future value.
        return string.Format(DescTemplate, title, currentValue10, futureValue10);
    }
}
