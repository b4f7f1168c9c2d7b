/*
 * Deals a one-off damage hit to a pulled actor through its hp component, and returns early when
 * the actor has no hp component. The base amount is either the fixed DamageAmount, for Manual, or
 * the element's modified attribute times ElementDamageMultiplier, for Element. That base is
 * multiplied by the pulled MultiplierFloat and floored. Element hits use the element's damage
 * type, and Manual hits use Direct.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlDealDamageRunOff : MonoBehaviour
{
    public enum DamageAmountSource
    {
        Manual,
        Element
    }

    public FlowInput2<ActorComponentBase> DealDamageTo;

    public FlowInput2<float> MultiplierFloat;

    public DamageAmountSource AmountSource;

    public int DamageAmount;

    public float ElementDamageMultiplier = 1f;

    public StaticDataElement Element;

    public void Execute()
    {
        var actor = DealDamageTo.Pull();
        var acHp = actor.GetComponent<ActorComponentHp>();
        if (!acHp)
            return;
        // The base stays 0 when AmountSource matches neither case.
        var damageValueOrigin = 0;
        switch (AmountSource)
        {
            case DamageAmountSource.Manual:
                damageValueOrigin = DamageAmount;
                break;
            case DamageAmountSource.Element:
                // The cast truncates, so an attribute of 40 with a multiplier of 1.5 gives 60.
                damageValueOrigin = (int)(AttributeSystem.Instance.GetInstance(Element.AttributeToBeModify)
                    .GetModifiedValue() * ElementDamageMultiplier);
                break;
        }

        var damageMultiplier = MultiplierFloat.Pull();
        // The result is floored after scaling, so a base of 60 with a MultiplierFloat of 0.33
        // gives 19.8, which becomes 19.
        var damageValue = Mathf.FloorToInt(damageValueOrigin * damageMultiplier);
        var damageType = AmountSource == DamageAmountSource.Element ? Element.DamageType : DamageType.Direct;
        // Create receives null, and the contact point is the actor's EffectSocket with an upward
        // normal.
        var hitHurtEvent = HitHurtEventData
            .Create(null)
            .SetDamage(damageValue, damageType)
            .SetContact(actor.EffectSocket.position, Vector2.up);
        acHp.HpRunOff(hitHurtEvent);
    }
}
