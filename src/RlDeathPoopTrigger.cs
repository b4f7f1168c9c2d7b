/*
 * Gives two responses to a death-poop hit on a pulled actor. A neck hit passes FollowSocket to the
 * actor's DeathPoop handler, and a pelvis hit scales the actor's velocity. Both then deactivate
 * this trigger's GameObject and play the DeathPoop effect.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlDeathPoopTrigger : MonoBehaviour
{
    public FlowInput2<ActorComponentBase> ActorSource;

    public float HitVelocityScale;

    public Transform FollowSocket;

    public void ExecuteHitNeck()
    {
        var actorAcBase = ActorSource.Pull();
        var deathPoop = actorAcBase.GetComponent<DeathPoop>();
        // The neck handler runs before the trigger is deactivated, and the effect plays after it.
        deathPoop.HandleHitDaLeiHouNeck(FollowSocket);
        gameObject.SetActive(false);
        deathPoop.PlayFx();
    }

    public void ExecuteHitPelvis()
    {
        var actorReal = ActorSource.Pull();
        var deathPoop = actorReal.GetComponent<DeathPoop>();
        var acMovement = actorReal.GetComponent<ActorComponentMovement>();
        var velocity = acMovement.Velocity;
        // Velocity is scaled as a whole vector, so (4,-2) with a HitVelocityScale of 0.5 becomes
        // (2,-1).
        acMovement.SetVelocity(velocity * HitVelocityScale);
        gameObject.SetActive(false);
        deathPoop.PlayFx();
    }
}
