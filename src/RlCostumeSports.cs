/*
 * While enabled, sets a critical-rate modifier keyed "sports" every 0.2 seconds from the
 * fine-speed multiplier, and removes that modifier when disabled.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class RlCostumeSports : MonoBehaviour
{
    private const float Interval = .2f;
    private const string Key = "sports";

    private float _timer;

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.CriticalRate).RemoveModifier(Key);
    }

    private void Update()
    {
        // The timer starts at 0, so the first Update applies the modifier at once and later
        // refreshes follow every Interval of GeneralDeltaTime.
        if (_timer <= 0)
        {
            _timer = Interval;
            // Only the part of the multiplier above 100 counts, so a multiplier of 160 gives 60,
            // which maps to 30, while values of 100 or less clamp to 0.
            float value = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierFineSpeed).GetModifiedValue() - 100;
            value = EvroVel.Tool.Utility.ClampRemap(value, 0, 100, 0, 50);
            AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.CriticalRate).SetModifier(Key, (int)value);
        }

        _timer -= WbtTree.GeneralDeltaTime;
    }
}
