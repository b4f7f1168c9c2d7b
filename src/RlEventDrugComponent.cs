/*
 * Drug component whose effect is wired in the inspector through Consume and whose description
 * shows a pulled value.
 */
using UnityEngine;
using UnityEngine.Events;

public class RlEventDrugComponent : MonoBehaviour, IDrugComponent
{
    public FlowInput2<int> ValueFrom;
    public bool ValueModifyByShowNumDivider = true;
    public UnityEvent Consume;

    public string DescTemplateKey = "drugEffect_title_saiyan";

    public void OnConsume()
    {
        Consume.Invoke();
    }

    /// <summary>
    /// With the divider flag a pulled 250 shows as 2.5; the value fills the first slot of the
    /// localized template.
    /// </summary>
    public string BuildDesc()
    {
        var a = ValueFrom.Pull();
        var num = ValueModifyByShowNumDivider ? a / 100f : a;
        return string.Format(LocalizationManager.Get(DescTemplateKey), num);
    }
}
