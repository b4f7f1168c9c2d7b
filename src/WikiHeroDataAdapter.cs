/*
 * Lists every hero from the store, unfiltered. It sets each entry's WikiHeroListItem hero and
 * reward-marker flag, then refreshes it.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class WikiHeroDataAdapter : DataComponent<StaticDataHero>
{
    public bool AllowAcquireBing;

    protected override IEnumerable<StaticDataHero> HandleQuery()
    {
        return DataStoreHero.AllHero;
    }

    protected override void SetupView(GameObject entry, StaticDataHero data)
    {
        var listItem = entry.GetComponent<WikiHeroListItem>();
        listItem.Hero = data;
        listItem.AllowAcquireBing = AllowAcquireBing;
        listItem.Refresh();
    }
}
