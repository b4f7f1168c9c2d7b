/*
 * A fixed-size array of perk slots in which null marks an empty slot. New entries go into the
 * first empty slot, and removal leaves a hole rather than shifting later entries down. Init must
 * run before any other member is used, because _slots starts out null. OnAdd and OnRemove report
 * the slot index and the perk, and OnCapacityChange fires after every Init; Trim reorders slots
 * without raising any event.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class InventorySlots
{
    public int DefaultCapacity = 3;
    public int Capacity => _slots.Length;
    private RuntimePerk[] _slots;

    public event Action<int, RuntimePerk> OnAdd;

    public event Action<int, RuntimePerk> OnRemove;

    public event Action OnCapacityChange;

    /// <summary>
    /// Copies the leading entries that fit into the new array. For example, shrinking from 5 slots
    /// to 3 keeps slots 0–2 and drops slots 3 and 4 without raising OnRemove.
    /// </summary>
    public void Init(int capacity)
    {
        var oldSlot = _slots;
        _slots = new RuntimePerk[capacity];
        if (oldSlot != null)
        {
            for (int i = 0; i < _slots.Length; i++)
            {
                if (i >= oldSlot.Length) break;
                _slots[i] = oldSlot[i];
            }
        }

        OnCapacityChange?.Invoke();
    }

    /// <summary>
    /// Packs the occupied slots to the front in their existing order, so [A, null, B] becomes [A,
    /// B, null]. No event fires, so any index a listener holds may now be stale.
    /// </summary>
    public void Trim()
    {
        var array = GetAllEntries().ToArray();
        for (int i = 0; i < _slots.Length; i++)
        {
            if (i < array.Length)
            {
                _slots[i] = array[i];
            }
            else
            {
                _slots[i] = null;
            }
        }
    }

    /// <summary>
    /// Returns the index of the first null slot, or -1 with a warning when every slot is full.
    /// </summary>
    public int AddEntry(RuntimePerk perk)
    {
        var index = -1;
        for (int i = 0; i < _slots.Length; i++)
        {
            if (_slots[i] != null) continue;
            index = i;
            break;
        }

        if (index < 0)
        {
            Debug.LogWarning("没加上");
            return -1;
        }

        _slots[index] = perk;
        OnAdd?.Invoke(index, perk);
        return index;
    }

    public int GetEmptySlotCount()
    {
        return _slots.Count(perk => perk == null);
    }

    public System.Collections.Generic.IEnumerable<RuntimePerk> GetAllEntries()
    {
        return _slots.Where(perk => perk != null);
    }

    public bool IsEmpty(int index)
    {
        // An index at or past Capacity reports the slot as not empty.
        if (index >= Capacity)
        {
            return false;
        }

        return _slots[index] == null;
    }

    public RuntimePerk GetAt(int index)
    {
        if (index >= Capacity) return null;
        return _slots[index];
    }

    public void RemoveAt(int index)
    {
        if (index >= Capacity) return;
        var removeTarget = _slots[index];
        _slots[index] = null;
        OnRemove?.Invoke(index, removeTarget);
    }

    /// <summary>
    /// Compares by reference and returns -1 when the perk is not in any slot.
    /// </summary>
    public int Find(RuntimePerk instance)
    {
        return Array.IndexOf(_slots, instance);
    }
}
