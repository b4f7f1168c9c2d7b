/*
 * Fires Next when the two pulled strings are equal by ordinal comparison, and two null strings
 * also count as equal.
 */
using UnityEngine;

public class RlConditionStringEqual : MonoBehaviour
{
    public FlowInput2<string> String1;

    public FlowInput2<string> String2;

    public UnityEngine.Events.UnityEvent Next;

    public void Check()
    {
        if (String1.Pull() == String2.Pull())
            Next.Invoke();
    }
}
