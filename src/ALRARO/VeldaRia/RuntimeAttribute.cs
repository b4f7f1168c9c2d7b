/*
 * Integer attribute built from a static base value plus named modifiers. Each key holds one
 * modifier, so setting a key again replaces it rather than stacking. The result is the base plus
 * the sum of all modifiers, capped above at StaticData.MaxValue. SetModifier and RemoveModifier
 * notify OnValueChanged, while PreviewSetResult works out a what-if result without firing the
 * event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public delegate void ValueChangedEvent(RuntimeAttribute attribute);

    public class RuntimeAttribute
    {
        private readonly Dictionary<string, int> _modifiers = new Dictionary<string, int>();

        public StaticDataAttribute StaticData;

        public event ValueChangedEvent OnValueChanged;

        public void Dispose()
        {
            OnValueChanged = null;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an absent key; check HasModifier first.
        /// </summary>
        public int GetModifier(string key)
        {
            return _modifiers[key];
        }

        public void SetModifier(string key, int value)
        {
            _modifiers[key] = value;
            OnValueChanged?.Invoke(this);
        }

        public void RemoveModifier(string key)
        {
            _modifiers.Remove(key);
            OnValueChanged?.Invoke(this);
        }

        /// <summary>
        /// Writes the dictionary directly instead of going through SetModifier, so no event fires,
        /// and it restores the previous state before returning.
        /// </summary>
        public void PreviewSetResult(string key, int modifierValue, out int before, out int after)
        {
            if (_modifiers.TryGetValue(key, out int oldValue))
            {
                before = GetModifiedValue();
                _modifiers[key] = modifierValue;
                after = GetModifiedValue();
                _modifiers[key] = oldValue;
            }
            else
            {
                before = GetModifiedValue();
                // For a new key the modifier is added temporarily and then removed.
                _modifiers[key] = modifierValue;
                after = GetModifiedValue();
                _modifiers.Remove(key);
            }
        }

        /// <summary>
        /// Example: InitialValue 10 with modifiers +5 and -3 and MaxValue 11 gives 12, which is
        /// clamped to 11; no real lower bound applies because the minimum is int.MinValue.
        /// </summary>
        public int GetModifiedValue()
        {
            int initialValue = StaticData.InitialValue;
            int maxValue = StaticData.MaxValue;
            int modifiedValue = _modifiers.Sum((pair) => pair.Value);
            return Mathf.Clamp(initialValue + modifiedValue, int.MinValue, maxValue);
        }

        public bool HasModifier(string key)
        {
            return _modifiers.ContainsKey(key);
        }
    }
}
