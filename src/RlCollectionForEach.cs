/*
 * Runs the Next event once for each actor in a pulled list, exposing the current element through
 * Actor so that listeners can read it during the call.
 */
using System.Collections.Generic;
using UnityEngine;

public class RlCollectionForEach : MonoBehaviour
{
    public FlowInput2<IList<ActorComponentBase>> Source;

    public UnityEngine.Events.UnityEvent Next;

    public ActorComponentBase Actor { get; private set; }

    public void Execute()
    {
        var source = Source.Pull();
        foreach (var actor in source)
        {
            // Actor is set before each invocation and keeps the last element after the loop, while
            // an empty list leaves it unchanged and fires nothing.
            Actor = actor;
            Next.Invoke();
        }
    }
}
