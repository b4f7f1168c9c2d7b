/*
 * Supplies picks flagged SellInFriend, in store order, to the grid base class. It sets each
 * entry's WikiPickGridItem pick and reward-marker flag, then refreshes it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class WikiFoodDataAdapter : DataComponent<StaticDataPick>
{
    public bool AllowAcquireBing;

    protected override IEnumerable<StaticDataPick> HandleQuery()
    {
        return DataStorePick.AllPicks.Where(pick => pick.SellInFriend);
    }

    protected override void SetupView(GameObject entry, StaticDataPick data)
    {
        var gridItem = entry.GetComponent<WikiPickGridItem>();
        gridItem.Food = data;
        gridItem.AllowAcquireBing = AllowAcquireBing;
        gridItem.Refresh();
    }
}
