/*
 * Keeps game saves in numbered slots behind versioned stores, with one system-level meta record
 * that remembers the current slot. On Awake it finds which system-store version the stored data
 * matches, migrates it forward one step at a time if it is older, then loads the meta and records
 * whether boot can go ahead. Registered savers run in ascending priority order. Through reflection
 * on ISaver<HySaveDataV1>, they receive the slot's deserialised HySaveDataV1 on load and fill it
 * on save. Loading then drives each saver's InitProgress in a coroutine and sets IsReady when that
 * finishes or fails. Slot data is stored as JSON nested inside a versioned slot wrapper.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;



public class HySaveSystem : MonoBehaviour
{
    public const int MAX_SLOT_COUNT = 4;
    /// <summary>
    /// Index of the newest entry in _systemStores; Store, migration and the version check all rely
    /// on that match.
    /// </summary>
    private const int LATEST_SYSTEM_VERSION = 2;
    /// <summary>
    /// Slot-wrapper version written on every save, and the last index of _slotStores that
    /// MigrateSlot walks up to.
    /// </summary>
    private const int LATEST_DATA_VERSION = 1;

    /// <summary>
    /// States as GetSlotState derives them: Broken covers unparseable JSON, a saver that throws
    /// while applying, or a recorded init exception.
    /// </summary>
    public enum SaveSlotState { Normal, Empty, NeedMigrate, NeedUpdateGame, Broken }

    #region Instance

    /// <summary>
    /// Maps each saver to its priority; registering the same saver again only replaces its
    /// priority, and lower values run first.
    /// </summary>
    private readonly Dictionary<ISaver,int> _savers = new();

    private HySaveSystemMetaV1 _currentSystemMeta;
    private HySaveDataV1 _currentData;
    
    /// <summary>
    /// Set by InitMeta and cleared if a saver's InitProgress throws; IsBootable reports it together
    /// with _bootException.
    /// </summary>
    private bool _bootable;
    private System.Exception _bootException;

    private ISlotStore[] _slotStores;
    private ISystemStore[] _systemStores;
    public static HySaveSystem Instance { get; private set; }

    public bool IsReady { get; private set; }

    /// <summary>
    /// All reads and writes after boot go through the newest system store, whatever version the
    /// data was found in.
    /// </summary>
    public ISystemStore Store => _systemStores[LATEST_SYSTEM_VERSION];
    public int CurrentSlot => _currentSystemMeta.CurrentSlot;

    #endregion
    
    private void Awake()
    {
        Instance = this;
        // Stores must exist before InitMeta, which indexes both store arrays by version.
        InitStores();
        InitMeta();
    }
    private void InitStores()
    {
        _systemStores = new ISystemStore[]
        {
            new SystemStoreV0(),
            new SystemStoreV1(),
            new SystemStoreV2(),
        };
        
        _slotStores = new ISlotStore[]
        {
            new SlotStoreV0(),
            new SlotStoreV1(),
        };
    }
    private void InitMeta()
    {
        try
        {
            // Example: if V2 reads 1 and V1 reads 1, the result is 1 and one migration step runs
            // on _systemStores[2]; a read of 3 makes boot fail.
            var version = FindValidSystemVersion();
            if(version == LATEST_SYSTEM_VERSION)
            {
                LoadMeta();
                _bootable = true;
            }
            else if(version < LATEST_SYSTEM_VERSION)
            {
                Debug.LogWarning($"系统存档版本比游戏代码版本低，尝试从 {version} 迁移至 {LATEST_SYSTEM_VERSION}");
                // Each step asks the next version's store to migrate; a result of -1 starts at
                // index 0, so every store's Migrate runs.
                for(int i = version; i < LATEST_SYSTEM_VERSION; i++)
                {
                    var nextVersion = i + 1;
                    Debug.Log($"迁移至 {nextVersion}");
                    _systemStores[nextVersion].Migrate(nextVersion);
                }
                LoadMeta();
                _bootable = true;
                Debug.Log("迁移完成");
            }
            else
            {
                Debug.LogWarning("系统存档版本比游戏代码版本高");
                _bootable = false;
            }
        }
        catch(System.Exception e)
        {
            // Any failure, including one during migration, leaves boot disabled and keeps the
            // exception for IsBootable.
            _bootable = false;
            _bootException = e;
            Debug.LogException(e);
        };
    }
    private void LoadMeta()
    {
        var meta = (HySaveSystemMetaV1)Store.ReadMeta();
        _currentSystemMeta = meta;
    }
    private int FindValidSystemVersion()
    {
        for(int version = LATEST_SYSTEM_VERSION; version >= 0; version--)
        {
            var store = _systemStores[version];
            try
            {
                int checkVer = store.ReadVersion();
                // A store is accepted only if the version it reads is at least its own; a throwing
                // or lower read falls through to the next older store.
                if(checkVer >= version)
                {
                    return checkVer;
                }
                continue;
            }
            catch
            {
                continue;
            }
        }
        return -1;
    }

    public void RegisterSaver(ISaver saver, int priority = 0)
    {
        _savers[saver] = priority;
    }
    private void RecordData()
    {
        // A saver that doesn't implement ISaver<HySaveDataV1> makes Invoke throw, which aborts the
        // whole collection.
        MethodInfo method = typeof(ISaver<HySaveDataV1>).GetMethod("RecordData");
        foreach(var saver in _savers.OrderBy(pair => pair.Value).Select(pair=>pair.Key))
        {
            try
            {
                object[] parameters = new object[] { _currentData };
                method.Invoke(saver, parameters);
                // Reading the array back picks up a replacement object when RecordData takes its
                // argument by ref, so the next saver sees it.
                _currentData = (HySaveDataV1)parameters[0];
            }
            catch(System.Exception e)
            {
                Debug.LogException(e);
                Debug.LogError($"{saver} 无法收集存档数据");
                // Rethrowing lets SaveCurrentData skip writing a half-filled record.
                throw;
            }
        }
    }
    private void ApplyData(HySaveDataV1 data)
    {
        MethodInfo method = typeof(ISaver<HySaveDataV1>).GetMethod("ApplyData");
        foreach(var saver in _savers.OrderBy(pair => pair.Value).Select(pair => pair.Key))
        {
            try
            {
                method.Invoke(saver, new object[] { data });
            }
            catch(System.Exception e)
            {
                Debug.LogException(e);
                Debug.LogError($"{saver} 无法应用存档");
                // Rethrown so GetSlotState can mark the slot Broken; LoadCurrentData lets it
                // propagate.
                throw;
            }
        }
    }
    public void LoadCurrentData(bool async)
    {
        Debug.Log($"加载当前存档开始：slot {CurrentSlot}");
        var slot = ParseSlot<HySaveSlotV2>(CurrentSlot).Data;
        if(string.IsNullOrEmpty(slot))
        {
            // An empty payload becomes a fresh default record, so savers still receive data.
            slot = JsonUtility.ToJson(new HySaveDataV1());
        }
        _currentData = JsonUtility.FromJson<HySaveDataV1>(slot);
        ApplyData(_currentData);
        Debug.Log($"加载当前存档结束：slot {CurrentSlot}");
        
        // IsReady stays false until the coroutine ends; with async false there is no yield, so it
        // finishes within this call.
        StartCoroutine(InitSavers(async));
    }
    private IEnumerator InitSavers(bool async)
    {
        Debug.Log($"初始化存档相关系统开始");
        foreach(var saver in _savers.OrderBy(pair => pair.Value).Select(pair => pair.Key))
        {
            bool finished;
            // InitProgress is called until it returns true, one call per frame when async.
            do
            {
                try
                {
                    finished = saver.InitProgress();
                }
                catch(System.Exception e)
                {
                    _bootable = false;
                    _bootException = e;
                    Debug.LogException(e);
                    Debug.LogError($"存档子系统初始化时发生异常");
                    WriteInitExceptionToSlot(CurrentSlot, e);
                    // IsReady is set even on failure so waiters can proceed and query IsBootable;
                    // the remaining savers are skipped.
                    IsReady = true;
                    yield break;
                }
                if(async)
                {
                    Debug.Log($"等待下帧继续初始化");
                    // The yield sits outside the try because C# forbids yield return inside a try
                    // block that has a catch clause.
                    yield return null;
                }
            }
            while(!finished);
        }

        if(Store.IsEmpty(CurrentSlot) == false)
        {
            Debug.Log($"备份存档：slot {CurrentSlot}");
            // The backup happens only after every saver has initialised without error.
            Store.BackupSlot(CurrentSlot);
        }

        Debug.Log($"初始化存档相关系统结束");
        IsReady = true;
    }
    private void WriteInitExceptionToSlot(int slotIndex, System.Exception e)
    {
        // The recorded text makes GetSlotState report this slot as Broken later.
        _currentData.InitException = e.ToString();
        WriteCurrentDataToSlot(slotIndex);
    }
    private void WriteCurrentDataToSlot(int slotIndex)
    {
        string dataJson = JsonUtility.ToJson(_currentData);
        // The record is serialised to a string and then nested inside the wrapper, so slot files
        // hold JSON within JSON.
        string slotJson = JsonUtility.ToJson(new HySaveSlotV2 { Version = LATEST_DATA_VERSION, Data = dataJson });
        Store.WriteSlot(slotIndex, slotJson);
    }
    public void SaveCurrentData()
    {
        try
        {
            Debug.Log($"写入存档开始: slot {CurrentSlot}");

            RecordData();
            WriteCurrentDataToSlot(CurrentSlot);

            Debug.Log($"写入存档结束: slot {CurrentSlot}");
        }
        catch
        {
            // On failure nothing is written and the previous slot content stays.
            Debug.LogError("收集数据时出错，不保存");
        }
    }
    public void ResetEntireSaveSystem()
    {
        Debug.Log("重置存档系统");
        // Only the store is reset; the meta and data held in memory are left as they are.
        Store.Reset(LATEST_SYSTEM_VERSION);
    }
    public void SetCurrentSlot(int slotIndex)
    {
        // The meta is updated in memory and rewritten as a whole.
        _currentSystemMeta.CurrentSlot = slotIndex;
        string metaJson = JsonUtility.ToJson(_currentSystemMeta);
        Store.WriteMeta(metaJson);
    }
    public void MigrateSlot(int slotIndex)
    {
        bool success = true;
        var slot = ParseSlot<HySaveSlotV2>(slotIndex);
        var dataJson = slot.Data;
        // Example: a slot at version 0 takes one step through _slotStores[1]; each step's output
        // feeds the next.
        for(int ver = slot.Version; ver < LATEST_DATA_VERSION; ver++)
        {
            var slotStore = _slotStores[ver + 1];
            try
            {
                Debug.Log($"数据迁移 {ver} -> {ver + 1}");
                dataJson = slotStore.Migrate(dataJson);
            }
            catch(System.Exception e)
            {
                Debug.LogException(e);
                success = false;
                break;
            }
        }
        if(!success)
        {
            Debug.LogError("无法迁移");
            // A failed step removes the slot instead of keeping partly migrated data.
            Store.RemoveSlot(slotIndex);
            return;
        }

        var slotJson = JsonUtility.ToJson(new HySaveSlotV2 { Data = dataJson, Version = LATEST_DATA_VERSION});
        Store.WriteSlot(slotIndex, slotJson);
    }
    public bool IsCurrentSlotValid()
    {
        var state = GetSlotState(CurrentSlot);
        return state == SaveSlotState.Normal || state == SaveSlotState.Empty;
    }
    public bool IsBootable(out System.Exception failedReason)
    {
        failedReason = _bootException;
        return _bootable;
    }
    public SaveSlotState GetSlotState(int slotIndex)
    {
        if(Store.IsEmpty(slotIndex))
        {
            return SaveSlotState.Empty;
        }
        HySaveSlotV2 slot;
        try
        {
            slot = ParseSlot<HySaveSlotV2>(slotIndex);
        }
        catch(System.Exception e)
        {
            Debug.LogException(e);
            return SaveSlotState.Broken;
        }
        // Version checks come before any deserialisation of the payload.
        if(slot.Version < LATEST_DATA_VERSION)
        {
            return SaveSlotState.NeedMigrate;
        }
        if(slot.Version > LATEST_DATA_VERSION)
        {
            return SaveSlotState.NeedUpdateGame;
        }
        
        try
        {
            Debug.Log($"测试存档数据开始：slot {slotIndex}");
            var data = JsonUtility.FromJson<HySaveDataV1>(slot.Data);
            // This test runs ApplyData on every registered saver, so they receive this slot's data
            // as a side effect.
            ApplyData(data);
            Debug.Log($"测试存档数据结束：slot {slotIndex}");
            if(string.IsNullOrEmpty(data.InitException) == false)
            {
                Debug.LogError("之前一次初始化有错：" + data.InitException);
                return SaveSlotState.Broken;
            }
            return SaveSlotState.Normal;
        }
        catch
        {
            return SaveSlotState.Broken;
        }
    }
    public T ParseSlot<T>(int slotIndex)
    {
        if(Store.IsEmpty(slotIndex))
        {
            // Empty slots yield default(T), which is null for a class, without reading from the
            // store.
            return default;
        }
        return JsonUtility.FromJson<T>(Store.ReadSlot(slotIndex));
    }
}
