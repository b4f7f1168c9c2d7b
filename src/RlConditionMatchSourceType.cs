/*
 * Fires Output when the pulled pick data is equal to PickData and does nothing otherwise.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlConditionMatchSourceType : MonoBehaviour
{
    public FlowInput2<StaticDataPick> SourceType;

    public StaticDataPick PickData;

    public UnityEngine.Events.UnityEvent Output;

    public void Check()
    {
        if (PickData != SourceType.Pull())
            return;
        else
            Output.Invoke();
    }
}
