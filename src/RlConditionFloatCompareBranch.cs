/*
 * Pulls a float and fires GreaterThan when it exceeds CompareTo, and LessEqualThan otherwise.
 */
using UnityEngine;

public class RlConditionFloatCompareBranch : MonoBehaviour
{
    public float HpRatio { get; private set; }
    public FlowInput2<float> ValueSource;

    public float CompareTo;

    public UnityEngine.Events.UnityEvent GreaterThan;

    public UnityEngine.Events.UnityEvent LessEqualThan;

    public void Check()
    {
        // Equality goes to the else branch, so 0.5 against a CompareTo of 0.5 fires LessEqualThan.
        if (ValueSource.Pull() > CompareTo)
        {
            GreaterThan.Invoke();
        }
        else
        {
            LessEqualThan.Invoke();
        }
    }
}
