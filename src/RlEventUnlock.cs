/*
 * While enabled, raises Next when one of the listed locks is unlocked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventUnlock : MonoBehaviour
{
    public StaticDataLock[] Locks;
    public UnityEvent Next;
    private LockSystem _lockSystem;
    private HashSet<StaticDataLock> _locks;

    private void Awake()
    {
        _lockSystem = LockSystem.Instance;
        // Built once in Awake, so later edits to Locks are not seen; duplicates collapse.
        _locks = new HashSet<StaticDataLock>(Locks);
    }

    private void OnEnable()
    {
        _lockSystem.OnUnlock += HandleUnlock;
    }

    private void OnDisable()
    {
        _lockSystem.OnUnlock -= HandleUnlock;
    }

    /// <summary>
    /// Unlocks of locks not in the set are ignored.
    /// </summary>
    private void HandleUnlock(StaticDataLock quest)
    {
        if (!_locks.Contains(quest))
        {
            return;
        }
        Next.Invoke();
    }
}
