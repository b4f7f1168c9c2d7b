/*
 * Raises the target LittleDuzi's ActualSpeed by AddAmount each time Execute runs.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class RlAddDuziSpeed : MonoBehaviour
{

    public LittleDuzi Target;
    public float AddAmount;
    public void Execute()
    {
        Target.ActualSpeed += AddAmount;
    }
}
