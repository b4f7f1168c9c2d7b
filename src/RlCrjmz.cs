/*
 * Counts AddCount calls and changes jiong by DeltaFacePoint each time the stored count has already
 * reached RequireCount.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlCrjmz : MonoBehaviour
{
    public int RequireCount;

    public float DeltaFacePoint = 1f;

    private int _storedCount;

    public void AddCount()
    {
        // The check comes before the increment, so with a RequireCount of 3 the first change
        // happens on call 4 and then every 3 calls after that.
        if (_storedCount >= RequireCount)
        {
            JiongSystem.Instance.ChangeJiongManually(DeltaFacePoint);
            _storedCount = 0;
        }

        _storedCount++;
    }
}
