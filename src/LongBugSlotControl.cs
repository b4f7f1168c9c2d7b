/*
 * Places a fixed number of slot objects along the path a PositionRecorder has stored, each physics
 * step. Slot i goes to the point at time offset i × Interval, and GetSlots hands out the array.
 */
using System.Linq;
using UnityEngine;
using ALRARO;

public class LongBugSlotControl : MonoBehaviour
{
    public int SlotCount = 12;
    public float Interval = 0.2f;

    public PositionRecorder Recorder;

    private Transform[] _slots;

    private void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        for (var i = 0; i < SlotCount; i++)
        {
            Gizmos.DrawSphere(_slots[i].transform.position, 0.5f);
            Gizmos.color = Color.green;
        }
    }

    private void Awake()
    {
        if (!Recorder)
        {
            TryGetComponent(out Recorder);
        }

        // The slots are separate root objects, so OnDestroy has to destroy them itself.
        _slots = Enumerable.Repeat(0, SlotCount).Select(_ => new GameObject("Slot")).Select(go => go.transform)
            .ToArray();
    }

    private void OnDestroy()
    {
        foreach (var slot in _slots.Where(slot => slot != null))
        {
            Destroy(slot.gameObject);
        }
    }

    private void FixedUpdate()
    {
        for (var slotIndex = 0; slotIndex < SlotCount; slotIndex++)
        {
            var placementTime = slotIndex * Interval;
            // Example: Interval 0.2 puts slot 3 at offset 0.6. When no point exists, the slot
            // keeps its last position.
            if (Recorder.TryGetPoint(placementTime, out var point))
            {
                _slots[slotIndex].position = point;
            }
        }
    }

    public Transform[] GetSlots()
    {
        return _slots;
    }
}
