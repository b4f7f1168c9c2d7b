/*
 * Returns the configured attribute's current modified value from the global attribute system.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlGetAttributeValue : MonoBehaviour
{
    public StaticDataAttribute Attribute;

    public float GetValue()
    {
        return AttributeSystem.Instance.GetInstance(Attribute).GetModifiedValue();
    }
}
