/*
 * Turns the three pickup callbacks into UnityEvents, setting Pick before each one fires.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventPick : MonoBehaviour, IPick
{
    public UnityEvent Create;
    public UnityEvent Consume;
    public UnityEvent Broke;
    public StaticDataPick Pick { get; private set; }

    public void OnConsume(PickItem pickItem)
    {
        Pick = pickItem.Pick;
        Consume.Invoke();
    }

    public void OnBreak(PickItem pickItem)
    {
        Pick = pickItem.Pick;
        Broke.Invoke();
    }

    public void OnCreate(PickItem pickItem)
    {
        Pick = pickItem.Pick;
        Create.Invoke();
    }
}
