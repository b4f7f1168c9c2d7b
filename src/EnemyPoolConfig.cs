/*
 * Asset holding a list of prefabs with counts, created from the Config menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Config / Enemy Pool")]
public class EnemyPoolConfig : ScriptableObject
{
    public PrefabWithCount[] Members;
}
