using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

/// <summary>
/// Raises OnRemove when the buff is removed, exposing the subject's actor; the value is not cleared
/// afterwards.
/// </summary>
public class RlEventBuffRemove : MonoBehaviour, IBuffRemoveHandler
{
    public UnityEvent OnRemove;
    public ActorComponentBase BuffActor { get; private set; }

    public void OnBuffRemove(RuntimeBuff instance)
    {
        BuffActor = instance.Subject.AcBase;
        OnRemove.Invoke();
    }
}
