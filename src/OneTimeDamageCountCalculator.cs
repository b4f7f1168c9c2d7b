/*
 * Outputs the subject's actor component and the added count for each positive buff stack change.
 */
using UnityEngine;
using UnityEngine.Events;

public class OneTimeDamageCountCalculator : MonoBehaviour
{
    public UnityEvent<ActorComponentBase, int> Output;

    public void HandleBuffStack(RuntimeBuff instance, int deltaCount)
    {
        if (deltaCount > 0)
        {
            Output.Invoke(instance.Subject.AcBase, deltaCount);
        }
    }
}
