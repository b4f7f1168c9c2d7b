/*
 * Passes Value to DiarrheaSystem.ChangeDiarrheaValue each time Execute runs.
 */
using UnityEngine;

public class RlChangeDiarrhea : MonoBehaviour
{
    public int Value;

    public void Execute()
    {
        DiarrheaSystem.Instance.ChangeDiarrheaValue(Value);
    }
}
