using UnityEngine;
using ALRARO.VeldaRia;

public class RlHlbDiarrhea : MonoBehaviour
{
    /// <summary>
    /// Every Rhumba modifier shares this key, which OnDisable uses to remove them.
    /// </summary>
    private const string KeyForAttr = "Jhbd";
    
    public int Damage = 250;

    public void Execute()
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        // Launches the hero upward at 10 units per second before applying the damage.
        Vector2 vel = Vector2.up * 10;
        hlb.Controller.InstantlyChangeVelocity(vel);
        HitHurtEventData data = HitHurtEventData
            .Create(null)
            .SetDamage(Damage)
            .SetContact(hlb.CenterPosition, Vector2.up);
        hlb.AcHp.HpRunOff(data);

        hlb.CreateHuangExplosion();
        
        StaticDataPick pickClass;
        // Any one of the three perks upgrades the spawned pick.
        if (PerkSystem.Instance.HasPerk(StaticDataPerkIDs.Mambo) ||
            PerkSystem.Instance.HasPerk(StaticDataPerkIDs.Salsa) || 
            PerkSystem.Instance.HasPerk(StaticDataPerkIDs.Cha))
        {
            pickClass = DataStorePick.GetPick(StaticDataPickIDs.DiarrheaUp);
        }
        else
        {
            pickClass = DataStorePick.GetPick(StaticDataPickIDs.Diarrhea);
        }
        PickSystem.Instance.SpawnPick(pickClass, hlb.CenterPosition);

        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPerkIDs.Rhumba, out RlMultiFloat rhumba))
        {
            AttributeSystem.Instance.GetInstance(StaticDataAttribute.Weapon)
                .SetModifier(KeyForAttr, (int)rhumba.GetValue("MultiplierWeapon"));
            AttributeSystem.Instance.GetInstance(StaticDataAttribute.Defence)
                .SetModifier(KeyForAttr, (int)rhumba.GetValue("MultiplierDefense"));
            AttributeSystem.Instance.GetInstance(StaticDataAttribute.VelocityUp)
                .SetModifier(KeyForAttr, (int)rhumba.GetValue("MultiplierFineSpeed"));
            AttributeSystem.Instance.GetInstance(StaticDataAttribute.VelocityDown)
                .SetModifier(KeyForAttr, (int)rhumba.GetValue("MultiplierDownSpeed"));
        }
    }

    /// <summary>
    /// Removes the Rhumba modifiers only while the perk is still held; each removal is guarded by
    /// HasModifier.
    /// </summary>
    private void OnDisable()
    {
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPerkIDs.Rhumba, out RlMultiFloat rhumba))
        {
            RuntimeAttribute attr = AttributeSystem.Instance.GetInstance(StaticDataAttribute.Weapon);
            if (attr.HasModifier(KeyForAttr))
            {
                attr.RemoveModifier(KeyForAttr);
            }
            attr = AttributeSystem.Instance.GetInstance(StaticDataAttribute.Defence);
            if (attr.HasModifier(KeyForAttr))
            {
                attr.RemoveModifier(KeyForAttr);
            }

            attr = AttributeSystem.Instance.GetInstance(StaticDataAttribute.VelocityUp);
            if (attr.HasModifier(KeyForAttr))
            {
                attr.RemoveModifier(KeyForAttr);
            }

            attr = AttributeSystem.Instance.GetInstance(StaticDataAttribute.VelocityDown);
            if (attr.HasModifier(KeyForAttr))
            {
                attr.RemoveModifier(KeyForAttr);
            }
        }
    }
}
