/*
 * Keeps a rolling history of a transform's position, one sample per fixed step, that covers about
 * MaxTime seconds. Queries then ask where the transform was a given delay ago, interpolating
 * between samples.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO;


public class PositionRecorder : MonoBehaviour
{
    public Transform TargetTransform;
    
    public float MaxTime = 1f;
    
    [ReadOnlyAttribute] private readonly Queue<Tuple<Vector3, float>> _points = new Queue<Tuple<Vector3, float>>();
    private float _latestRecordTime;

    private void Awake()
    {
        // An unassigned reference falls back to this transform.
        if (TargetTransform == null)
        {
            TargetTransform = transform;
        }
    }

    private void FixedUpdate()
    {

        // Steps with no elapsed fixed time, such as a paused clock, record nothing.
        if (WbtTree.GeneralFixedDeltaTime <= 0)
            return;
        
        // Each sample is stored with the fixed step that ended at it. TryGetPoint walks these
        // intervals backwards.
        _points.Enqueue(new(TargetTransform.position, WbtTree.GeneralFixedDeltaTime)); 
        _latestRecordTime = WbtTree.GeneralTimeSinceLoad;
        
        float totalTime = _points.Aggregate(0f, (memo,  tuple ) => memo +  tuple.Item2);

        // The oldest samples are dropped until the stored intervals add up to no more than
        // MaxTime.
        while (totalTime > MaxTime)
        {
            var pop = _points.Dequeue();
            totalTime -= pop.Item2;
        }
    }

    public bool TryGetPoint(float delay, out Vector3 point)
    {
        // WARNING 只可以在 WBT 里面使用这个接口

        point = default;

        if (delay > MaxTime)
        {
            return false;
        }

        // The time since the last sample is counted first, with the live position as the newest
        // point.
        float timePassed = WbtTree.GeneralTimeSinceLoad - _latestRecordTime;
        var latestPoint = TargetTransform.position;
        float latestInterval = timePassed;
        
        foreach (var (pointRecorded, timeInterval) in _points.Reverse())
        {
            if (timePassed > delay)
            {
                // f is how far the target time lies from the newer sample toward the recorded point;
                // delay 0.05, timePassed 0.07, span 0.02 gives f = 0, the newer sample.
                var f = 1f - (timePassed - delay) / latestInterval;
                point = Vector3.Lerp(latestPoint, pointRecorded, f);
                return true;
            }

            timePassed += timeInterval;
            latestPoint = pointRecorded;
            latestInterval = timeInterval;
        }
        
        // A delay older than the oldest remaining sample gives false.
        return false;
    }
}
