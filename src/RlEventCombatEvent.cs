/*
 * Raises EventStart in Start and EventEnd in OnDestroy, framing this object's lifetime.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventCombatEvent : MonoBehaviour
{
    public UnityEvent EventStart;
    public UnityEvent EventEnd;

    private void Start()
    {
        EventStart.Invoke();
    }

    private void OnDestroy()
    {
        EventEnd.Invoke();
    }
}
