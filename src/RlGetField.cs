/*
 * Returns the Field on the pulled actor, or null when it has none.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlGetField : MonoBehaviour
{
    public FlowInput2<ActorComponentBase> Actor;

    public Field GetField()
    {
        return Actor.Pull().GetComponent<Field>();
    }
}
