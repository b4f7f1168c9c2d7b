/*
 * Raises Next when the buff is added, exposing the subject's actor only while listeners run.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventBuffAdd : MonoBehaviour, IBuffAddHandler
{
    public UnityEvent Next;
    public ActorComponentBase BuffActor { get; private set; }

    public void OnBuffAdd(RuntimeBuff instance)
    {
        BuffActor = instance.Subject.AcBase;
        Next.Invoke();
        BuffActor = null;
    }
}
