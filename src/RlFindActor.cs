/*
 * Every frame, looks for actors of Type within Radius of the pulled slot position.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlFindActor : MonoBehaviour
{
    public FlowInput2<Transform> SlotSource;
    public float Radius = 0.5f;
    public ActorType Type;
    public UnityEvent Next;
    
    public ActorComponentBase FoundActor { get; private set; }

    private void Update()
    {
        // For each actor the overlap reports, FoundActor is set and Next fires, so this can run
        // several times a frame and again every frame while actors stay in range.
        ActorUtil.OverlapActorBase(SlotSource.Pull().position, Radius, Type, (actor, hurtBox) =>
        {
            FoundActor = actor;
            Next.Invoke();
        });
    }
}
