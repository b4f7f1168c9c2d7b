/*
 * Returns the world position of the pulled actor's effect socket as a Vector2.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlGetActorEffectPoint : MonoBehaviour
{
    public FlowInput2<ActorComponentBase> Actor;

    public Vector2 GetPosition()
    {
        return Actor.Pull().EffectSocket.position;
    }
}
