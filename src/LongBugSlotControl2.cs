/*
 * Steers one slot per recorded point toward that point with a seek-and-arrive rule, so the body
 * segments trail the StepRecorder path smoothly instead of snapping to it. The slot count comes
 * from Recorder.MaxPointCount. Init puts every slot back at this object's position with zero
 * velocity.
 */
using System.Linq;
using EvroVel.Tool;
using UnityEngine;
using ALRARO;

public class LongBugSlotControl2 : MonoBehaviour
{
    public float SeekSpeed = 30f;
    public float SeekRatio = 10f;
    public float ArrivalDistance = 1f;
    public float MaxSteeringForce = 500f;

    public StepRecorder Recorder;

    private Transform[] _slots;
    private Vector2[] _velocities;
    
    /// <summary>
    /// Read in Awake to size both arrays, so the count is fixed from then on.
    /// </summary>
    private int SlotCount => Recorder.MaxPointCount;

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

        _velocities = new Vector2[SlotCount];
        _slots = Enumerable.Repeat(0, SlotCount).Select(_ => new GameObject("Slot")).Select(go => go.transform)
            .ToArray();
        var spawnPosition = transform.position;
        foreach (var slot in _slots)
        {
            slot.position = spawnPosition;
        }
    }

    private void OnDestroy()
    {
        foreach (var slot in _slots.Where(slot => slot != null))
        {
            Destroy(slot.gameObject);
        }
    }

    private void Update()
    {
        Tick(WbtTree.GeneralDeltaTime);
    }

    private void Tick(float deltaTime)
    {
        var points = Recorder.Points.ToArray();
        // Only as many slots as there are points are moved; any later slots stay where they are.
        for (var i = 0; i < points.Length; i++)
        {
            var targetPosition = (Vector3)points[i];
            var selfPosition = _slots[i].position;
                var selfVelocity = (Vector3)_velocities[i];
            var toTarget = targetPosition - selfPosition;
            var desiredDistance = toTarget.normalized * SeekSpeed;
            if (toTarget.magnitude < ArrivalDistance)
            {
                // Inside ArrivalDistance the desired velocity shrinks to length
                // toTarget/ArrivalDistance, not a share of SeekSpeed. Example: ArrivalDistance 1
                // and a target 0.5 away give length 0.5.
                desiredDistance = desiredDistance.normalized * (toTarget.magnitude / ArrivalDistance);
            }

            // Steering is the velocity gap times SeekRatio, capped at MaxSteeringForce.
            var frameForce = Vector3.ClampMagnitude((desiredDistance - selfVelocity) * SeekRatio, MaxSteeringForce);
            var nextVelocity = selfVelocity + frameForce * deltaTime;

            // Position moves with the velocity from the previous tick; the new velocity takes
            // effect on the next tick.
            _slots[i].position += selfVelocity * deltaTime;
            _slots[i].rotation = Utility.XLookRotation2D(selfVelocity);
            _velocities[i] = nextVelocity;
        }
    }

    public Transform[] GetSlots()
    {
        return _slots;
    }

    public void Init()
    {
        var spawnPosition = transform.position;
        for (var i = 0; i < _slots.Length; i++)
        {
            _slots[i].position = spawnPosition;
            _velocities[i] = Vector2.zero;
        }
    }
}
