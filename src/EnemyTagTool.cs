/*
 * Tests enemy tags against a bit mask in which each tag's integer value selects one bit.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public static class EnemyTagTool
{
    public static bool Check(EnemyTagEnum tag, EnemyTagEnumMask mask)
    {
        // e.g. tag value 3 tests bit 8.
        var tagMask = (EnemyTagEnumMask)(1 << (int)tag);
        return (mask & tagMask) != 0;
    }

    public static bool Check(StaticDataEnemy enemy, EnemyTagEnumMask mask)
    {
        // True on the first matching tag; false when none match.
        foreach (var tag in enemy.EnemyTags)
        {
            if (Check(tag, mask))
                return true;
        }

        return false;
    }
}
