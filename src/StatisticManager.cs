/*
 * Global statistics store mapping schema strings to integer counts, loaded from and written to
 * save data. InitProgress gathers the StatisticRuntime children, initialises them and keys them by
 * concrete type. Update then ticks them while game time runs, and OnDestroy disposes them.
 * Runtimes record through Event and SetValue, and both of these raise OnValueChanged with the
 * schema.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal.Internal;

/// <summary>
/// 统计管理器
/// </summary>
public class StatisticManager : MonoBehaviour, ISaver<HySaveDataV1>
{
    public static StatisticManager Instance { get; private set; }
    public Transform RuntimeContainer;

    private Dictionary<Type, StatisticRuntime> _statisticItemByType;

    /// <summary>
    /// Null until ApplyData runs, so reads and writes need save data applied first.
    /// </summary>
    private Dictionary<string, int> _dataStore;

    [NonSerialized]
    public bool DebugStatistic;

    public event Action<string> OnValueChanged;

    private void Awake()
    {
        Instance = this;
        HySaveSystem.Instance.RegisterSaver(this, 2);
    }

    private void OnDestroy()
    {
        if (_statisticItemByType == null)
        {
            return;
        }

        foreach (var runtime in _statisticItemByType.Values)
        {
            if (runtime)
            {
                runtime.Dispose();
            }
        }
    }

    private void Update()
    {
        // Runtimes are not ticked while game time is paused, or before InitProgress has run.
        if (ALRARO.WbtTree.GeneralDeltaTime <= 0)
        {
            return;
        }
        if (_statisticItemByType == null)
        {
            return;
        }

        foreach (var runtime in _statisticItemByType.Values)
        {
            runtime.Tick(ALRARO.WbtTree.GeneralDeltaTime);
        }
    }

    public void ApplyData(HySaveDataV1 data)
    {
        Debug.Log("读取统计数据");
        _dataStore = SaveCollectionUtil.ToDictionary(data.StatisticData);
    }

    public void RecordData(ref HySaveDataV1 data)
    {
        Debug.Log("保存统计数据");
        data.StatisticData = SaveCollectionUtil.ToSaveData(_dataStore);
    }

    /// <summary>
    /// When two children share a concrete type, both are initialised but only the last one is kept
    /// for lookup and ticking.
    /// </summary>
    public bool InitProgress()
    {
        _statisticItemByType = new Dictionary<Type, StatisticRuntime>();
        var runtimeList = GetComponentsInChildren<StatisticRuntime>();
        foreach (var statisticRuntimeItem in runtimeList)
        {
            statisticRuntimeItem.Init();
            _statisticItemByType[statisticRuntimeItem.GetType()] = statisticRuntimeItem;
        }

        return true;
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException if no runtime of that exact type was
    /// registered.
    /// </summary>
    public T GetRuntime<T> () where T : StatisticRuntime
    {
        return _statisticItemByType[typeof(T)] as T;
    }


    public bool HasValue(string schema) => _dataStore.ContainsKey(schema);

    /// <summary>
    /// A missing schema reads as 0, so HasValue is the way to tell "never recorded" from a stored
    /// zero.
    /// </summary>
    public int GetValue(string schema)
    {
        if (!_dataStore.TryGetValue(schema, out int value))
        {
            return 0;
        }

        return value;
    }

    public void SetValue(string schema, int value)
    {
        _dataStore[schema] = value;
        OnValueChanged?.Invoke(schema);
    }

    /// <summary>
    /// Adds one to the schema's count: a first event stores 1, and later events store the previous
    /// value plus 1.
    /// </summary>
    public void Event(string schema)
    {
        // 对该事件计数
        if (_dataStore.TryGetValue(schema, out int value))
        {
            _dataStore[schema] = value + 1;
        }
        else
        {
            // 初次计数
            _dataStore[schema] = 1;
        }
        OnValueChanged?.Invoke(schema);
    }
}

/// <summary>
/// 统计项 脚本
/// </summary>
public abstract class StatisticRuntime : MonoBehaviour
{
    public virtual void Init()
    {
    }

    public virtual void Dispose()
    {
    }

    public virtual void Tick(float deltaTime)
    {
    }
}
