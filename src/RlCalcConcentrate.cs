/*
 * Scores concentration as the number of tavern perks held by the single hero owning the most of
 * them, multiplied by a pulled factor.
 */
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

public class RlCalcConcentrate : MonoBehaviour
{
    public FlowInput2<int> Mutiplier;

    public int GetMultipliedValue()
    {
        var tavernPerks = PerkSystem.Instance.AcquiredPerks
            .Where(perk => perk.Type == PerkType.Tavern)
            .ToArray();
        // This returns early without pulling Mutiplier, because calling Last on an empty grouping
        // would throw.
        if (tavernPerks.Length == 0)
            return 0;
        // Perks of heroes A, A, A and B give groups of 3 and 1, so the largest group, 3, times a
        // Mutiplier of 2 gives 6.
        return tavernPerks
            .GroupBy(perk => perk.BelongsToHero)
            .OrderBy(perks => perks.Count())
            .Last()
            .Count() * Mutiplier.Pull();
    }
}
