/*
 * Changes the extra spawn count of the Bing pick in PickSystem by DeltaAmount each time Execute
 * runs.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlAddStageBing : MonoBehaviour
{
    public int DeltaAmount;

    public void Execute()
    {
        PickSystem.Instance.AddExtraPickSpawn(DataStorePick.GetPick(StaticDataPkPick.Bing), DeltaAmount);
    }
}
