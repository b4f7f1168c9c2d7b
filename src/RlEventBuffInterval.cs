/*
 * Buff logic that raises Next repeatedly while the buff ticks. FixedTime uses Interval directly;
 * FixedCount spreads CountRef triggers over the buff's lifetime and stops once that many have
 * fired. OnBuffCreate resets the timer and counter and must run before ticks.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventBuffInterval : MonoBehaviour, IBuffCreateHandler, IBuffTickHandler
{
    public IntervalType Type;
    public float Interval;
    public bool ImmediateStart = true;
    public FlowInput2<int> CountRef;
    public UnityEvent Next;
    private float _elapsedTime = 0;
    private float _lifeTime;
    private float _interval;
    private int _triggerCount = 0;
    public ActorComponentBase BuffActor { get; private set; }
    public int StackCount { get; private set; }

    public void OnBuffCreate(RuntimeBuff instance)
    {
        BuffActor = instance.Subject.AcBase;
        
        _elapsedTime = 0;
        _triggerCount = 0;
        _interval = Interval;
        if (Type == IntervalType.FixedCount)
        {
            var count = CountRef.Pull();
            // Example: LifeTime 6 and a count of 3 give an interval of 2 seconds.
            _interval = instance.LifeTime / count;
        }
        // Setting the elapsed time to a full interval makes the first tick trigger at once.
        if (ImmediateStart)
        {
            _elapsedTime = _interval;
        }
    }

    public void OnBuffTick(RuntimeBuff instance, float deltaTime)
    {
        // A zero or negative interval would never let the while loop below end, so the tick logs
        // and returns.
        if (_interval <= 0f)
        {
            Debug.LogError("interval 配置错");
            return;
        }
        
        // Checks before adding deltaTime, and loops so a long frame can fire several triggers;
        // e.g. interval 1 with 2.5 seconds accrued fires twice and keeps 0.5.
        while (_elapsedTime >= _interval)
        {
            StackCount = instance.StackCount;
            TriggerOnce();
            _elapsedTime -= _interval;
        }
        _elapsedTime += deltaTime;
    }

    /// <summary>
    /// In FixedCount mode, triggers past the pulled count are skipped but the timer keeps running.
    /// </summary>
    private void TriggerOnce()
    {
        if (Type == IntervalType.FixedCount && _triggerCount >= CountRef.Pull())
        {
            return;
        }
        Next.Invoke();
        _triggerCount++;
    }

    public enum IntervalType
    {
        FixedTime,
        FixedCount,
    }
}
