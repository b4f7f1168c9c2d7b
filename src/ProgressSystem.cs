/*
 * Tracks run statistics and progress standing. Five score counters are raised by event-channel
 * handlers, but only between StartCounting and StopCounting; StartCounting also sets them to zero.
 * Experience and Level are stored as amounts in MoneySystem. Level is capped at the number of
 * progress entries on both read and write, and Experience is forced to zero when no entry exists
 * for the stored level.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class ProgressSystem : MonoBehaviour
{
    [SerializeField]
    private ScoreCounter BossCounter;

    [SerializeField]
    private ScoreCounter CombatCounter;

    [SerializeField]
    private ScoreCounter EnemyCounter;

    [SerializeField]
    private ScoreCounter ExecutionCounter;

    [SerializeField]
    private ScoreCounter HeroCounter;

    private bool _counting;
    public static ProgressSystem Instance { get; private set; }

    public int Experience
    {
        get => MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.ProgressPoint);
        set
        {
            var expValue = value;

            // Reads the stored level directly rather than the capped Level property.
            if (!DataStoreProgress.GetProgressByLevel(MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.ProgressLevel)))
            {
                if (expValue != 0)
                {
                    expValue = 0;
                    Debug.LogWarning($"设置经验为 {value}。但在满级状态下经验只能为 0");
                }
            }

            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.ProgressPoint, expValue);
        }
    }

    public int Level
    {
        get
        {
            var level = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.ProgressLevel);
            var entry = DataStoreProgress.GetProgressCount();
            // Capped at the entry count, so Level can reach the count itself, one past the last
            // index.
            return level <= entry ? level : entry;
        }
        set
        {
            var levelValue = value;
            var levelMax = DataStoreProgress.GetProgressCount();

            if (levelValue > levelMax)
            {
                levelValue = levelMax;
                Debug.LogWarning($"设置等级为 {value}。超出满级等级 {levelMax}");
            }

            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.ProgressLevel, levelValue);
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Handlers stay subscribed while the component is enabled; EventChannelBus.Instance must exist
    /// by then.
    /// </summary>
    private void OnEnable()
    {
        EventChannelBus.Instance.EventChannelLib.OnEnemyDied.AddListener(HandleEnemyDied);
        EventChannelBus.Instance.EventChannelLib.OnHlbSkillExecute.AddListener(HandleHlbSkillExecute);
        EventChannelBus.Instance.EventChannelLib.OnStageSekiroStart.AddListener(HandleSekiroStart);
    }

    private void OnDisable()
    {
        EventChannelBus.Instance.EventChannelLib.OnEnemyDied.RemoveListener(HandleEnemyDied);
        EventChannelBus.Instance.EventChannelLib.OnHlbSkillExecute.RemoveListener(HandleHlbSkillExecute);
        EventChannelBus.Instance.EventChannelLib.OnStageSekiroStart.RemoveListener(HandleSekiroStart);
    }

    public void StartCounting()
    {
        foreach (var counter in Counters())
        {
            counter.Count = 0;
        }

        _counting = true;
    }

    public void StopCounting()
    {
        _counting = false;
    }

    /// <summary>
    /// Yields the five counters in a fixed order; the score panel builds one row per counter from
    /// this sequence.
    /// </summary>
    public IEnumerable<ScoreCounter> Counters()
    {
        yield return EnemyCounter;
        yield return BossCounter;
        yield return HeroCounter;
        yield return CombatCounter;
        yield return ExecutionCounter;
    }

    public StaticDataProgress GetCurrentProgressEntry()
    {
        return DataStoreProgress.GetProgressByLevel(Level);
    }

    /// <summary>
    /// A reward listed in the progress data stays locked while Level is at or below its entry's
    /// index. At Level 2, a reward at index 2 is locked and one at index 1 is not. Keys absent from
    /// the data are never locked.
    /// </summary>
    public bool IsLocked(string rewardKey)
    {
        if (DataStoreProgress.HasRewardKey(rewardKey))
        {
            var progressEntryIndex = DataStoreProgress.GetProgressIndex(rewardKey);
            if (Level <= progressEntryIndex)
            {
                return true;
            }

            return false;
        }

        return false;
    }

    private void HandleSekiroStart(EventChannelSO eventData)
    {
        if (!_counting) return;

        CombatCounter.Count++;
    }

    private void HandleHlbSkillExecute(EventChannelSO eventData)
    {
        if (!_counting) return;

        ExecutionCounter.Count++;
    }

    private void HandleEnemyDied(EventChannelSO eventData)
    {
        if (!_counting) return;

        var enemyData = eventData.GetFirstParaValue<ActorComponentEnemy>().EnemyData;
        // Actors made without spawning (a leader's followers) have no enemy data and are not counted.
        if (!enemyData) return;
        // The hero check comes first, so an enemy marked as both hero and boss counts only as a
        // hero.
        if (enemyData.IsWbHero)
        {
            HeroCounter.Count++;
        }
        else if (enemyData.IsBoss)
        {
            BossCounter.Count++;
        }
        else
        {
            EnemyCounter.Count++;
        }
    }
}
