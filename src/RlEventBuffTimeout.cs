using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

/// <summary>
/// Raises OnTimeout when the buff times out, exposing the subject's actor; the value is not cleared
/// afterwards.
/// </summary>
public class RlEventBuffTimeout : MonoBehaviour, IBuffTimeoutHandler
{
    public UnityEvent OnTimeout;
    public ActorComponentBase BuffActor { get; private set; }

    public void OnBuffTimeout(RuntimeBuff instance)
    {
        BuffActor = instance.Subject.AcBase;
        OnTimeout.Invoke();
    }
}
