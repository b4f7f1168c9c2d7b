/*
 * Supplies perks to the wiki grid according to Filter. Tavern and Tree perks come from those
 * related to the hero of the selected master entry. Item perks are those belonging to the selected
 * weapon, and any other type lists all perks of that type. SelectedMaster is pulled on each query,
 * so the result follows the current selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class WikiPerkDataAdapter : DataComponent<StaticDataPerk>
{
    public FlowInput2<GameObject> SelectedMaster;
    public PerkType Filter;
    public bool AllowAcquireBing;

    protected override IEnumerable<StaticDataPerk> HandleQuery()
    {
        switch (Filter)
        {
            case PerkType.Tavern:
                return DataStorePerk.GetRelatedPerks(GetCurrentHero())
                    .Where(perk => perk.Type == PerkType.Tavern);
            case PerkType.Tree:
                return DataStorePerk.GetRelatedPerks(GetCurrentHero())
                    .Where(perk => perk.Type == PerkType.Tree);
            case PerkType.Item:
                var weapon = GetCurrentWeapon();
                return DataStorePerk.GetPerksByType(PerkType.Item)
                    .Where(perk => perk.BelongsToWeapon == weapon);
            default:
                return DataStorePerk.GetPerksByType(Filter);
        }
    }

    protected override void SetupView(GameObject entry, StaticDataPerk data)
    {
        var gridItem = entry.GetComponent<WikiPerkGridItem>();
        gridItem.Perk = data;

        gridItem.AllowAcquireBing = AllowAcquireBing;
        if (data.Type == PerkType.Tree)
        {
            // Only tree perks get a hero; WikiPerkGridItem uses it to choose the partner icon.
            gridItem.Hero = GetCurrentHero();
        }
        gridItem.Refresh();
    }

    private StaticDataHero GetCurrentHero()
    {
        var from = SelectedMaster.Pull();
        if (!from)
        {
            return null;
        }
        // Expects a WikiHeroListItem on the selected entry; the Item filter reads a
        // WikiWeaponListItem instead.
        return from.GetComponent<WikiHeroListItem>().Hero;
    }

    private StaticDataWeapon GetCurrentWeapon()
    {
        var from = SelectedMaster.Pull();
        if (!from)
        {
            return null;
        }
        return from.GetComponent<WikiWeaponListItem>().Weapon;
    }
}
