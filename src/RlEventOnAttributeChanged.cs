/*
 * While enabled, raises Next whenever the chosen attribute's value changes and exposes its
 * modified value.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventOnAttributeChanged : MonoBehaviour
{
    public StaticDataAttribute Attribute;
    public UnityEvent Next;
    private RuntimeAttribute _attribute;
    public int ModifiedValue => _attribute.GetModifiedValue();

    private void OnEnable()
    {
        // The instance is resolved on each enable, so ModifiedValue is valid only after the first
        // OnEnable.
        _attribute = AttributeSystem.Instance.GetInstance(Attribute);
        _attribute.OnValueChanged += HandleValueChanged;
    }

    private void OnDisable()
    {
        _attribute.OnValueChanged -= HandleValueChanged;
    }

    private void HandleValueChanged(RuntimeAttribute attribute)
    {
        Next.Invoke();
    }
}
