/*
 * Counts calls to Execute and clamps the count at MaxCount. With MaxCount 15, the sixteenth call
 * still leaves CurrentCount at 15.
 */
using UnityEngine;

public class RlCounter : MonoBehaviour
{
    public int MaxCount = 15;
    public int CurrentCount { get; private set; }

    public void Execute()
    {
        CurrentCount++;
        if (CurrentCount > MaxCount)
        {
            CurrentCount = MaxCount;
        }
    }
}
