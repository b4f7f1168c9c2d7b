/*
 * Supplies wiki-visible enemies sorted by WikiNumber to the list base class. It fills each entry's
 * WikiEnemyListItem, including whether reward markers may show.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class WikiEnemyDataAdapter : DataComponent<StaticDataEnemy>
{
    public bool AllowAcquireBing;

    protected override IEnumerable<StaticDataEnemy> HandleQuery()
    {
        return DataStoreEnemy.AllEnemies
            .Where(enemy => enemy.ShowEnemyInWiki)
            .OrderBy(enemy => enemy.WikiNumber);
    }

    protected override void SetupView(GameObject entry, StaticDataEnemy data)
    {
        var listItem = entry.GetComponent<WikiEnemyListItem>();
        listItem.Enemy = data;
        // Set before Refresh, which reads both fields.
        listItem.AllowAcquireBing = AllowAcquireBing;
        listItem.Refresh();
    }
}
