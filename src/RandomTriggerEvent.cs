/*
 * Fires the Event channel again and again, with gaps rolled between IntervalMin and IntervalMax
 * seconds and timed by WbtTree.GeneralDeltaTime.
 */
using UnityEngine;
using ALRARO;

public class RandomTriggerEvent : MonoBehaviour
{
    public float IntervalMin = 5f;
    public float IntervalMax = 10f;
    public EventChannelSO Event;
    private float _timer;
    private float _interval;

    private void Update()
    {
        _timer += WbtTree.GeneralDeltaTime;
        // _interval starts at 0, so the first Update fires at once and then rolls the next gap.
        if (_timer >= _interval)
        {
            _interval = Random.Range(IntervalMin, IntervalMax);
            _timer = 0;
            Event.Trigger();
        }
    }
}
