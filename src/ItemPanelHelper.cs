/*
 * Maps each card a panel has spawned to the Perk held by its PerkCard component; the query is lazy
 * and reads the panel's live card list when enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using ALRARO.VeldaRia;

public static class ItemPanelHelper
{
    public static IEnumerable<StaticDataPerk> GetPerksOnPanel(this PanelFsmHelper panel)
    {
        IEnumerable<PerkCard> all = panel.GetCards()
            .Select(card => card.GetComponent<PerkCard>());

        return all.Select(perkCard => perkCard.Perk);
    }
}
