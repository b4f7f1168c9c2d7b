/*
 * Raises Next repeatedly at random intervals between MinTime and MaxTime, using the tree's shared
 * delta time.
 */
using UnityEngine;
using UnityEngine.Events;

public class RlEventInterval : MonoBehaviour
{
    public float MinTime;
    public float MaxTime;
    public UnityEvent Next;
    private float _remainedTime;

    private void OnEnable()
    {
        _remainedTime = MinTime;
    }

    private void Update()
    {
        var delta = ALRARO.WbtTree.GeneralDeltaTime;
        // A delta of zero or less skips the frame, so the countdown does not advance.
        if (delta <= 0f)
        {
            return;
        }
        Tick(delta);
    }

    /// <summary>
    /// Adding to the remainder keeps any overshoot; e.g. at -0.1 with a roll of 3, the next wait is
    /// 2.9 seconds.
    /// </summary>
    private void Tick(float deltaTime)
    {
        if (_remainedTime <= 0f)
        {
            Next.Invoke();
            _remainedTime += Random.Range(MinTime, MaxTime);
        }
        _remainedTime -= deltaTime;
    }
}
