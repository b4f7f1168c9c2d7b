/*
 * Turns enemy spawn and death events into statistics: boss encounters on spawn, per-enemy kills
 * and DongYu-tagged kills on death. Init caches the boss set and subscribes the handlers, and
 * Dispose removes the same handlers. The static key builders are shared by the handlers that
 * record events and by the getters and setter that read or overwrite the stored values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

[System.Serializable]
public class StatisticRuntimeEnemy : StatisticRuntime
{
    private HashSet<StaticDataEnemy> _bossSet;

    public override void Init()
    {
        // The boss set is built from AllEnemies once, at Init. After that, spawn checks are
        // HashSet lookups.
        _bossSet = new HashSet<StaticDataEnemy>(DataStoreEnemy.AllEnemies.Where(enemy => enemy.IsBoss));

        EventChannelBus.Lib.OnEnemySpawn.AddListener(HandleEnemySpawn);
        EventChannelBus.Lib.OnEnemyDied.AddListener(HandleEnemyDied);
    }

    public override void Dispose()
    {
        EventChannelBus.Lib.OnEnemySpawn.RemoveListener(HandleEnemySpawn);
        EventChannelBus.Lib.OnEnemyDied.RemoveListener(HandleEnemyDied);
    }

    private void HandleEnemySpawn(EventChannelSO eventChannelSo)
    {
        var ac = eventChannelSo.GetFirstParaValue<ActorComponentEnemy>();
        if (_bossSet.Contains(ac.EnemyData))
            StatisticManager.Instance.Event(GetEncounterSchema(ac.EnemyData));
    }

    private void HandleEnemyDied(EventChannelSO eventData)
    {
        var ac = eventData.GetFirstParaValue<ActorComponentEnemy>();
        // Unity's bool conversion treats a missing or destroyed EnemyData as false. In that case
        // the warning is logged and neither kill event is recorded.
        if (!ac.EnemyData)
        {
            Debug.LogWarning($"{ac.gameObject} 不是 Spawn 出来的，不统计其击杀数量", ac);
            return;
        }

        StatisticManager.Instance.Event(GetKillSchema(ac.EnemyData));

        // A DongYu-tagged enemy records two events per death: its own kill key and the shared tag
        // key.
        if (ac.EnemyData.EnemyTags.Contains(EnemyTagEnum.DongYu))
            StatisticManager.Instance.Event(GetKillTagDongYuSchema());
    }

    public static string GetKillSchema(StaticDataEnemy enemy) => $"enemykill_{enemy.EnemyKey}";

    public static string GetKillTagDongYuSchema() => "tagkill_dongyu";

    /// <summary>
    /// Uses the same EnemyKey suffix scheme as the kill key, with a different prefix. For example,
    /// key "x" gives "bossencounter_x".
    /// </summary>
    public static string GetEncounterSchema(StaticDataEnemy enemy) => $"bossencounter_{enemy.EnemyKey}";

    public int GetEnemyKillCount(StaticDataEnemy enemy)
    {
        return StatisticManager.Instance.GetValue(GetKillSchema(enemy));
    }

    public int GetTagDongYuKillCount()
    {
        return StatisticManager.Instance.GetValue(GetKillTagDongYuSchema());
    }

    public void SetTagDongYuKillCount(int count)
    {
        StatisticManager.Instance.SetValue(GetKillTagDongYuSchema(), count);
    }
}
