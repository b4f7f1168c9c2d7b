/*
 * Returns the element count of the list pulled from Source at call time.
 */
using System.Collections.Generic;
using UnityEngine;

public class RlCollectionGetCount : MonoBehaviour
{
    public FlowInput2<IList<ActorComponentBase>> Source;

    public int GetCount()
    {
        return Source.Pull().Count;
    }
}
