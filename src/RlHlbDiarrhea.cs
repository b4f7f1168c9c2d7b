/*
 * Launches the HLB upward at speed 10, drains Damage HP through HpRunOff, triggers a
 * HuangExplosion and spawns a poop pick at its center. The pick is the lightning variant if any of
 * the Mambo, Salsa or Cha perks is held. With the Uni_Jhbd perk it also sets modifiers on four
 * multiplier attributes under one shared key. Those modifiers take their values from the perk's
 * named entries. OnDisable removes the modifiers again, but only while that perk is still held.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlHlbDiarrhea : MonoBehaviour
{
    /// <summary>
    /// One key for all four modifiers, so a repeat Execute overwrites the earlier values and
    /// OnDisable can find them.
    /// </summary>
    private const string KeyForAttr = "Jhbd";
    
    public int Damage = 250;

    public void Execute()
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        // Replaces the HLB's velocity outright rather than adding to it.
        Vector2 vel = Vector2.up * 10;
        hlb.Controller.InstantlyChangeVelocity(vel);
        HitHurtEventData data = HitHurtEventData
            .Create(null)
            .SetDamage(Damage)
            .SetContact(hlb.CenterPosition, Vector2.up);
        // HP is drained with no source, and the contact sits at the HLB's center pointing up.
        hlb.AcHp.HpRunOff(data);

        hlb.CreateHuangExplosion();
        
        StaticDataPick pickClass;
        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.Mambo) ||
            PerkSystem.Instance.HasPerk(StaticDataPkPerk.Salsa) || 
            PerkSystem.Instance.HasPerk(StaticDataPkPerk.Cha))
        {
            pickClass = DataStorePick.GetPick(StaticDataPkPick.HlbLightningPoop);
        }
        else
        {
            pickClass = DataStorePick.GetPick(StaticDataPkPick.HlbPoop);
        }
        PickSystem.Instance.SpawnPick(pickClass, hlb.CenterPosition);

        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Uni_Jhbd, out RlMultiFloat rhumba))
        {
            // Each value is cast to int, so 12.7 applies as 12.
            AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierWeapon)
                .SetModifier(KeyForAttr, (int)rhumba.GetValue("MultiplierWeapon"));
            AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierDefense)
                .SetModifier(KeyForAttr, (int)rhumba.GetValue("MultiplierDefense"));
            AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierFineSpeed)
                .SetModifier(KeyForAttr, (int)rhumba.GetValue("MultiplierFineSpeed"));
            AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierDownSpeed)
                .SetModifier(KeyForAttr, (int)rhumba.GetValue("MultiplierDownSpeed"));
        }
    }

    private void OnDisable()
    {
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Uni_Jhbd, out RlMultiFloat rhumba))
        {
            RuntimeAttribute attr = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierWeapon);
            // Checking HasModifier first skips removal for attributes that never got the key.
            if (attr.HasModifier(KeyForAttr))
            {
                attr.RemoveModifier(KeyForAttr);
            }
            attr = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierDefense);
            if (attr.HasModifier(KeyForAttr))
            {
                attr.RemoveModifier(KeyForAttr);
            }

            attr = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierFineSpeed);
            if (attr.HasModifier(KeyForAttr))
            {
                attr.RemoveModifier(KeyForAttr);
            }

            attr = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierDownSpeed);
            if (attr.HasModifier(KeyForAttr))
            {
                attr.RemoveModifier(KeyForAttr);
            }
        }
    }
}
