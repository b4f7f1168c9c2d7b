/*
 * Invokes Next only while the heat system reports Running; otherwise Execute does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class RlIsHeatRunning : MonoBehaviour
{
    public UnityEvent Next;

    public void Execute()
    {
        if (HeatSystem.Instance.Running)
        {
            Next?.Invoke();
        }
    }
}
