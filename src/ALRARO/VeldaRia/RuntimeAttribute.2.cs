using UnityEngine;

namespace ALRARO.VeldaRia
{
    /// <summary>
    /// Signature for handlers notified when an attribute's value changes.
    /// </summary>
    public delegate void ValueChangedEvent(RuntimeAttribute attribute);
}
