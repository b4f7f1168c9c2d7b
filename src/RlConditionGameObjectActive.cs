/*
 * Fires True only when the referenced GameObject is active in the hierarchy, which also requires
 * every one of its parents to be active.
 */
using UnityEngine;

public class RlConditionGameObjectActive : MonoBehaviour
{
    public GameObject IsActive;
    public UnityEngine.Events.UnityEvent True;

    public void Check()
    {
        if (IsActive.activeInHierarchy)
        {
            True.Invoke();
        }
    }
}
