/*
 * Execute resizes the can inventory to TargetCapacity and remembers the previous capacity; Undo
 * restores it, so Execute must run before Undo.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlSetCanCapacity : MonoBehaviour
{
    public int TargetCapacity;

    private int _before;
    private InventorySlots _slots;
    
    public void Execute()
    {
        _slots = InventorySystem.Instance.CanSlots;
        _before = _slots.Capacity;
        _slots.Init(TargetCapacity);
    }

    public void Undo()
    {
        _slots.Init(_before);
    }
}
