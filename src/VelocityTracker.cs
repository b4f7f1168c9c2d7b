/*
 * Estimates Target's velocity from how far it moves each frame, and keeps the last RecordFrames
 * samples in a queue. GetVelocity takes the direction of the newest sample and the mean speed of
 * all stored samples.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VelocityTracker : MonoBehaviour
{
    public Transform Target;
    public int RecordFrames;
    
    private readonly Queue<Vector3> _velocities = new Queue<Vector3>();
    
    private Vector3 _prevPosition;
    private Vector3 _latestVelocity;

    private void Update()
    {
        // A paused frame (no time passed) records nothing, as 0/0 would give NaN.
        if (!Target || Time.deltaTime <= 0f)
        {
            return;
        }

        var position = Target.position;
        var delta = position - _prevPosition;
        _latestVelocity = delta / Time.deltaTime;
        _velocities.Enqueue(_latestVelocity);
        // Drops the oldest sample once the queue exceeds RecordFrames, so it never holds more than
        // RecordFrames entries.
        if (_velocities.Count > RecordFrames)
        {
            _velocities.Dequeue();
        }
        _prevPosition = position;
    }
    
    public Vector3 GetVelocity()
    {
        if (_velocities.Count < RecordFrames)
        {
            Debug.LogWarning("数据不足");
        }

        Debug.Log($"latest velocity: {_latestVelocity}");
        // Speeds 2, 4 and 6 average to 4, so a newest velocity of (0,6,0) returns (0,4,0).
        var averageSpeed = _velocities.Aggregate(0f, (total, el) => total + el.magnitude) / _velocities.Count;
        return _latestVelocity.normalized * averageSpeed;
    }
}
