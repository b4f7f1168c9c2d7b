/*
 * Feeds the wiki weapon list: it queries all weapons sorted by DisplayOrder and sets up each
 * spawned entry's WikiWeaponListItem, passing along the AllowAcquireBing flag before refreshing
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class WikiWeaponDataAdapter : DataComponent<StaticDataWeapon>
{
    public bool AllowAcquireBing;

    protected override IEnumerable<StaticDataWeapon> HandleQuery()
    {
        return DataStoreWeapon.AllWeapons.OrderBy(weapon => weapon.DisplayOrder);
    }

    protected override void SetupView(GameObject entry, StaticDataWeapon data)
    {
        var item = entry.GetComponent<WikiWeaponListItem>();
        item.Weapon = data;
        item.AllowAcquireBing = AllowAcquireBing;
        item.Refresh();
    }
}
