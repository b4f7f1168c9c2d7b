using System;
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// Sets the pulled enemy's scale uniformly to TargetScale unless its enemy data is listed in
/// BypassEnemies.
/// </summary>
public class RlSetEnemyScale : MonoBehaviour
{
    public FlowInput2<ActorComponentEnemy> EnemyToBeModify;
    public StaticDataEnemy[] BypassEnemies;

    public float TargetScale;

    private HashSet<StaticDataEnemy> _bypassSet;

    void Awake()
    {
        // The lookup set is built once in Awake, so BypassEnemies must be assigned and non-null by
        // then; later edits to the array are not seen.
        _bypassSet = new HashSet<StaticDataEnemy>(BypassEnemies);
    }

    public void Execute()
    {
        var enemyToBeModify = EnemyToBeModify.Pull();
        if (_bypassSet.Contains(enemyToBeModify.EnemyData))
        {
            return;
        }
        // Replaces the whole local scale, so e.g. 1.5 gives (1.5,1.5,1.5) whatever the earlier
        // scale was.
        enemyToBeModify.transform.localScale = Vector3.one * TargetScale;
    }
}
