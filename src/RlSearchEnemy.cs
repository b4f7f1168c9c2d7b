/*
 * Returns a fresh list of every enemy actor whose overlap falls within SearchRadius of the pulled
 * centre point; the list is empty when none are found.
 */
using System.Collections.Generic;
using UnityEngine;

public class RlSearchEnemy : MonoBehaviour
{
    public FlowInput2<Vector2> CenterSource;
    public float SearchRadius;

    public IList<ActorComponentBase> Execute()
    {
        Vector2 center = CenterSource.Pull();
        List<ActorComponentBase> result = new List<ActorComponentBase>();
        ActorUtil.OverlapActorBase(center, SearchRadius, ActorType.Enemy, result);
        
        return result;
    }
}
