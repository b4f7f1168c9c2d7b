/*
 * Passes a hit on to Next only when the hit is an enemy taking real damage. The damage type must
 * match DamageTypeMask, the receiver must accept damage, and the hurt component must belong to an
 * enemy.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlConditionHurt : MonoBehaviour
{
    public DamageTypeMask DamageTypeMask = DamageTypeMask.Weapon;

    public ActorComponentBase HurtActor { get; private set; }

    public FlowInput2<HitHurtEventData> HitHurtEvent;

    public UnityEngine.Events.UnityEvent Next;

    public void Check()
    {
        var hitHurtEvent = HitHurtEvent.Pull();
        if (!DamageTypeMaskTool.Check(hitHurtEvent.DamageType, DamageTypeMask))
            return;
        if (!hitHurtEvent.Receiver.ReceiveDamage)
            return;
        ActorComponentBase actorReal = null;
        // Unity's bool conversion makes a missing enemy component count as false.
        var isEnemy = hitHurtEvent.Receiver.AcHurt.GetComponent<ActorComponentEnemy>();
        if (isEnemy)
        {
            actorReal = hitHurtEvent.Receiver.AcHurt.AcBase;
        }

        if (actorReal)
        {
            // HurtActor holds the enemy only while Next runs and is null otherwise, so listeners
            // must read it during that call.
            HurtActor = actorReal;
            Next.Invoke();
            HurtActor = null;
        }
    }
}
