/*
 * Pulls a bool once per Check and fires exactly one of True or False.
 */
using UnityEngine;

public class RlConditionBool : MonoBehaviour
{
    public FlowInput2<bool> Value;

    public UnityEngine.Events.UnityEvent True;
    public UnityEngine.Events.UnityEvent False;

    public void Check()
    {
        if (Value.Pull())
        {
            True.Invoke();
        }
        else
        {
            False.Invoke();
        }
    }
}
