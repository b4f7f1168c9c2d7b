/*
 * Forwards this perk's acquire and remove callbacks to two inspector-wired UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventAcquireThisPerk : MonoBehaviour, IPerkAcquireHandler, IPerkRemoveHandler
{
    public UnityEvent OnAcquire;
    public UnityEvent OnRemove;
    
    public void OnAcquirePerk()
    {
        OnAcquire.Invoke();
    }

    public void OnRemovePerk()
    {
        OnRemove.Invoke();
    }
}
