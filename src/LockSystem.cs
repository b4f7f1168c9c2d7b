/*
 * Keeps the set of acquired lock keys, which is loaded from and recorded to HySaveDataV1. It
 * answers whether a lock, or an entity's lock, is open. Unlock adds a key and raises OnUnlock, and
 * DebugMode reports every lock as open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class LockSystem : MonoBehaviour, ISaver<HySaveDataV1>
{
    public static LockSystem Instance { get; private set; }

    public event Action<StaticDataLock> OnUnlock;

    private HashSet<string> _acquiredKeys;

    public bool DebugMode { get; set; }

    private void Awake()
    {
        Instance = this;
        HySaveSystem.Instance.RegisterSaver(this, 1);
    }

    #region Save

    public void ApplyData(HySaveDataV1 data)
    {
        Debug.Log("读取解锁数据");

        // The set is rebuilt on each load; a null key array gives an empty set, so nothing is
        // unlocked.
        _acquiredKeys = new HashSet<string>();
        if (data.UnlockKeys != null)
        {
            _acquiredKeys.UnionWith(data.UnlockKeys);
        }
    }

    public void RecordData(ref HySaveDataV1 data)
    {
        Debug.Log("保存解锁数据");
        data.UnlockKeys = _acquiredKeys.ToArray();
    }

    public bool InitProgress()
    {
        return true;
    }

    #endregion

    public void Unlock(StaticDataLock lockData)
    {
        // A HashSet ignores duplicate keys, but OnUnlock still fires again for a key that is
        // already unlocked.
        _acquiredKeys.Add(lockData.LockKey);
        OnUnlock?.Invoke(lockData);
    }

    public bool IsEntityLocked(ScriptableObject entity)
    {
        if (DataStoreLock.IsUnlockRequired(entity))
        {
            var lockData = DataStoreLock.GetLock(entity);
            return !IsUnlocked(lockData);
        }

        return false;
    }

    public bool IsUnlocked(StaticDataLock lockData)
    {
        // Opens every lock without touching the saved keys.
        if (DebugMode)
        {
            return true;
        }

        return _acquiredKeys.Contains(lockData.LockKey);
    }
}
