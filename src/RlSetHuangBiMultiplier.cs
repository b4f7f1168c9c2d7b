using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// Sets the coin system's amount multiplier to Multiplier.
/// </summary>
public class RlSetHuangBiMultiplier : MonoBehaviour
{
    public float Multiplier = 1f;

    public void Execute()
    {
        HuangBiSystem.Instance.SetAmountMultiplier(Multiplier);
    }
}
