/*
 * Pulls the spawned sword actor and switches its Sword component into the wander state.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlLlyUltAfterSpawn : MonoBehaviour
{
    public FlowInput2<ActorComponentBase> SwordActor;

    public void Execute()
    {
        Sword sword = SwordActor.Pull().GetComponent<Sword>();
        sword.ToWanderState();
    }
}
