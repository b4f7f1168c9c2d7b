/*
 * Tracks quest progress. Completed quest keys are loaded from and written to save data, and each
 * unfinished quest gets a runtime instance spawned from its RuntimeLogic prefab. InitProgress must
 * be called repeatedly until it returns true, building instances in time-sliced batches. Two
 * dictionaries map quest keys to instances and back. CanCollectReward asks an instance's
 * IQuestCondition. CollectReward runs its IQuestReward and retires one-time quests into the
 * completed set, saving immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class QuestSystem : MonoBehaviour, ISaver<HySaveDataV1>
{
    public bool HideInstancesInHierarchy;
    public Transform InstanceContainer;

    private StaticDataQuest[] _initializeList;

    /// <summary>
    /// A value of -1 means a new initialization starts on the next call; otherwise it holds the
    /// index of the last quest instantiated. After a full run it stays at the last index, so later
    /// calls return true without rebuilding. With an empty list it stays -1, and every call
    /// rebuilds.
    /// </summary>
    private int _initializeIndex = -1;

    public static QuestSystem Instance { get; private set; }

    public event Action<StaticDataQuest> OnQuestCompleted;

    /// <summary>
    /// 一旦一个 Quest 结束，将会从 _instanceByKey 中移除，仅保留在这里
    /// </summary>
    private readonly HashSet<string> _completedKeys = new();

    /// <summary>
    /// 对于调试，无条件认为完成的任务
    /// </summary>
    private readonly HashSet<string> _debugKeys = new();

    private readonly Dictionary<string, GameObject> _instanceByKey = new();
    private readonly Dictionary<GameObject, StaticDataQuest> _questByInstance = new();

    private void Awake()
    {
        Instance = this;

        // Unity's bool conversion means an unassigned or destroyed container falls back to this
        // object's transform.
        if (InstanceContainer == false)
        {
            InstanceContainer = transform;
        }

        _initializeIndex = -1;
        HySaveSystem.Instance.RegisterSaver(this, SaverPriority.QuestSystem);
    }

    public void ApplyData(HySaveDataV1 data)
    {
        Debug.Log("读取任务");
        _completedKeys.Clear();
        // Only entries stored as true count as completed.
        foreach (SaveEntry<bool> questState in data.QuestState.Entries)
        {
            if (questState.Value)
            {
                _completedKeys.Add(questState.Key);
            }
        }
    }

    public void RecordData(ref HySaveDataV1 data)
    {
        Debug.Log("保存任务");
        // Only completed keys are written, all as true; unfinished quests are absent rather than
        // false.
        Dictionary<string, bool> saved = new();
        foreach (string key in _completedKeys)
        {
            saved[key] = true;
        }

        data.QuestState = saved.ToSaveData();
    }

    /// <summary>
    /// 初始化任务。时间太长会切成多帧
    /// </summary>
    public bool InitProgress()
    {
        // 开始初始化
        if (_initializeIndex < 0)
        {
            // Snapshots the unfinished quests and tears down any instances from a previous run.
            _initializeList = DataStoreQuest.AllQuest.Where(quest => !IsCompleted(quest)).ToArray();
            _instanceByKey.Clear();
            _questByInstance.Clear();
            GameObjectUtil.DestroyChildren(InstanceContainer);
            Debug.Log($"quest 数量: {_initializeList.Length}");
        }

        int count = 0;
        DateTime checkpoint = DateTime.Now;
        // Resumes just after the last quest instantiated by the previous call.
        for (int i = _initializeIndex + 1; i < _initializeList.Length; i++)
        {
            count++;
            _initializeIndex = i;
            StaticDataQuest quest = _initializeList[i];
            GameObject gameObject = Instantiate(quest.RuntimeLogic, InstanceContainer);
            if (HideInstancesInHierarchy)
            {
                gameObject.hideFlags = HideFlags.HideInHierarchy;
            }

            _instanceByKey[quest.QuestKey] = gameObject;
            _questByInstance[gameObject] = quest;

            // TimeSpan.Milliseconds is the millisecond component, not the total. The current quest
            // is already registered before returning false, so the next call starts after it.
            if ((DateTime.Now - checkpoint).Milliseconds > 16)
            {
                Debug.Log($"本次初始化数量：{count}");
                return false;
            }
        }

        return true;
    }

    public bool CanCollectReward(StaticDataQuest quest)
    {
        if (!quest)
        {
            return false;
        }

        if (IsCompleted(quest))
        {
            return false;
        }

        if (_debugKeys.Contains(quest.QuestKey))
        {
            return true;
        }

        // Throws KeyNotFoundException if the quest has no instance, for example before
        // InitProgress has reached it.
        IQuestCondition condition = _instanceByKey[quest.QuestKey].GetComponent<IQuestCondition>();
        // A quest without a condition component counts as fulfilled.
        if (condition == null)
        {
            Debug.Log("quest 没有完成条件，假定其已经满足条件", quest);
            return true;
        }

        return condition.IsFulfill();
    }

    public void CollectReward(StaticDataQuest quest)
    {
        // A missing or destroyed instance only logs a warning.
        if (!_instanceByKey.TryGetValue(quest.QuestKey, out GameObject instance) || !instance)
        {
            Debug.LogWarning("没有接任务 " + quest.name, quest);
            return;
        }

        instance.GetComponent<IQuestReward>().CollectReward();
        // Repeatable quests keep their instance and can be collected again. One-time quests are
        // recorded, saved and unmapped before their instance is destroyed.
        if (quest.Once)
        {
            _completedKeys.Add(quest.QuestKey);
            HySaveSystem.Instance.SaveCurrentData();
            _instanceByKey.Remove(quest.QuestKey);
            _questByInstance.Remove(instance);
            Destroy(instance);
        }

        // Raised for repeatable and one-time quests alike.
        OnQuestCompleted?.Invoke(quest);
    }

    public bool IsCompleted(StaticDataQuest quest)
    {
        return _completedKeys.Contains(quest.QuestKey);
    }

    public GameObject GetQuestInstance(StaticDataQuest quest)
    {
        // Throws if the quest has no live instance.
        return _instanceByKey[quest.QuestKey];
    }

    public StaticDataQuest GetQuestByInstance(GameObject instance)
    {
        if (_questByInstance.TryGetValue(instance, out StaticDataQuest quest))
        {
            return quest;
        }

        return null;
    }

    public void DebugQuest(StaticDataQuest quest)
    {
        // Makes CanCollectReward return true for an unfinished quest. The key is kept only in
        // memory and is never saved.
        _debugKeys.Add(quest.QuestKey);
    }
}
