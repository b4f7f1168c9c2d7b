/*
 * Samples this object's position every Interval seconds into a newest-first list capped at
 * MaxPointCount, and draws the list as gizmos when the object is selected. Init fills the list
 * with copies of the current position, so readers of Points see a full trail at once.
 */
using System.Collections.Generic;
using UnityEngine;
using static ALRARO.WbtTree;

public class StepRecorder : MonoBehaviour
{
    public int MaxPointCount;
    public float Interval;

    private readonly LinkedList<Vector2> _points = new LinkedList<Vector2>();

    private float _elapsedTime;

    public IEnumerable<Vector2> Points => _points;

    private void OnDrawGizmosSelected()
    {
        foreach (Vector2 point in _points)
            Gizmos.DrawSphere(point, 0.5f);
    }

    private void Update()
    {
        Tick(GeneralDeltaTime);
    }

    private void Tick(float deltaTime)
    {
        // A non-positive interval would make the sampling loop spin forever, so the tick stops
        // here.
        if (Interval <= 0f)
        {
            Debug.LogError("Interval 不能小于等于 0");
            return;
        }

        // The check runs before deltaTime is added, so a sample lands on the frame after the
        // threshold is crossed. A long frame that banked several intervals adds several samples at
        // the same position.
        while (_elapsedTime >= Interval)
        {
            _points.AddFirst(transform.position);
            _elapsedTime -= Interval;
        }

        // Trimming from the tail drops the oldest samples, since new ones are added at the head.
        while (_points.Count > MaxPointCount)
        {
            _points.RemoveLast();
        }

        _elapsedTime += deltaTime;
    }

    public void Init()
    {
        _points.Clear();
        for (int i = 0; i < MaxPointCount; i++)
            _points.AddFirst(transform.position);
    }
}
