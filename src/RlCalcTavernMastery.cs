/*
 * Counts the distinct heroes among acquired tavern perks and multiplies that count by the pulled
 * Mutiplier. For example, tavern perks A, A and B with a Mutiplier of 3 give 2 × 3 = 6, and having
 * no tavern perks gives 0.
 */
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

public class RlCalcTavernMastery : MonoBehaviour
{
    public FlowInput2<int> Mutiplier;

    public int GetHeroCountMultipliedValue()
    {
        return PerkSystem.Instance.AcquiredPerks
            .Where(perk => perk.Type == PerkType.Tavern)
            .GroupBy(perk => perk.BelongsToHero)
            .Count() * Mutiplier.Pull();
    }
}
