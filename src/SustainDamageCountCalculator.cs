/*
 * Relays a buff tick to Output's listeners as the buffed actor plus its current stack count.
 */
using UnityEngine;
using UnityEngine.Events;

public class SustainDamageCountCalculator : MonoBehaviour
{
    public UnityEvent<ActorComponentBase, int> Output;

    public void HandleBuffTick(RuntimeBuff instance)
    {
        Output.Invoke(instance.Subject.AcBase, instance.StackCount);
    }
}
