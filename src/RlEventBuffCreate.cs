using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

/// <summary>
/// Raises Next when the buff is created, exposing the subject's actor and the buff itself; both
/// values stay set after the call.
/// </summary>
public class RlEventBuffCreate : MonoBehaviour, IBuffCreateHandler
{
    public UnityEvent Next;
    public ActorComponentBase BuffActor { get; private set; }
    public RuntimeBuff BuffInstance { get; private set; }

    public void OnBuffCreate(RuntimeBuff instance)
    {
        BuffActor = instance.Subject.AcBase;
        BuffInstance = instance;
        Next.Invoke();
    }
}
