/*
 * Holds a LittleDuzi target; Execute only logs an error message.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlAddDuziStamina : MonoBehaviour
{
    public LittleDuzi Target;

    public void Execute()
    {
        Debug.LogError("未实现");
    }
}
