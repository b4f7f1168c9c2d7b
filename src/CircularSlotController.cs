/*
 * Creates SlotCount empty child transforms placed evenly on a circle of Radius around this object
 * in its local XY plane, each turned so its right axis points outward. Slots are spawned in Awake
 * and destroyed in OnDestroy. Update rebuilds them when SlotCount changes and repositions them
 * when Radius changes. SlotRotations supplies the angles for spawning, repositioning and gizmo
 * drawing alike.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircularSlotController : MonoBehaviour
{
    public int SlotCount = 6;
    public float Radius = 3f;

    private Transform[] _slots;
    private float _currentRadius;

    public Transform[] GetSlots()
    {
        return _slots;
    }

    public void OnDrawGizmos()
    {
        var localToWorldMatrix = transform;
        foreach (var rotation in SlotRotations)
        {
            Gizmos.DrawSphere(
                localToWorldMatrix.position + rotation * Vector3.right * Radius,
                0.5f);
        }
    }

    private void Awake()
    {
        SpawnSlots();
    }

    private void OnDestroy()
    {
        DespawnSlots();
    }

    private void Update()
    {
        // A changed SlotCount destroys and recreates every slot rather than resizing the array.
        if (_slots.Length != SlotCount)
        {
            DespawnSlots();
            SpawnSlots();
        }

        // set slot to ensure its position in loop
        if (System.Math.Abs(_currentRadius - Radius) > Mathf.Epsilon)
        {
            var index = 0;
            var localToWorldMatrix = transform;
            foreach (var rotation in SlotRotations)
            {
                _slots[index].position = localToWorldMatrix.position + rotation * Vector3.right * Radius;
                _slots[index].rotation = rotation;
                ++index;
            }

            _currentRadius = Radius;
        }
    }

    private void SpawnSlots()
    {
        // With a zero or negative count no slots are made and _slots keeps whatever it held
        // before.
        if (SlotCount <= 0) return;

        _slots = new Transform[SlotCount];

        var index = 0;
        var localToWorldMatrix = transform;
        foreach (var rotation in SlotRotations)
        {
            var go = new GameObject("Slot");
            var traSlot = go.transform;
            traSlot.SetParent(localToWorldMatrix, false);
            _slots[index] = traSlot;
            _slots[index].position = localToWorldMatrix.position + rotation * Vector3.right * Radius;
            _slots[index].rotation = rotation;
            ++index;
        }

        _currentRadius = Radius;
    }

    private void DespawnSlots()
    {
        if (_slots is not null)
            foreach (var slot in _slots)
            {
                if (slot)
                    Destroy(slot.gameObject);
            }
    }

    private IEnumerable<Quaternion> SlotRotations
    {
        get
        {
            // Angles step by 360/SlotCount degrees about Z, composed with this object's rotation;
            // with 6 slots they are 0, 60, 120, 180, 240 and 300.
            var deltaAngle = 360f / SlotCount;

            for (var i = 0; i < SlotCount; ++i)
                yield return transform.rotation * Quaternion.Euler(0, 0, i * deltaAngle);
        }
    }
}
