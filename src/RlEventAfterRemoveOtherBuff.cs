/*
 * Buff logic that fires Output once a chosen buff has been absent from the subject for ChargeTime
 * seconds. While this buff lives it listens to its subject's buff creation and removal: removing
 * the target buff arms the charge and resets the timer, creating it disarms the charge, and ticks
 * advance the armed timer. OnBuffRemove drops both subscriptions.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventAfterRemoveOtherBuff : MonoBehaviour, IBuffCreateHandler, IBuffRemoveHandler, IBuffTickHandler
{
    public StaticDataBuff TargetBuff;
    public float ChargeTime;
    public UnityEvent Output;
    private float _elapsedTime;
    private bool _trigger;
    public RuntimeBuff Instance { get; set; }

    
    public void OnBuffCreate(RuntimeBuff instance)
    {
        instance.Subject.OnCreateBuff += OnSubjectCreateBuff;
        instance.Subject.OnRemoveBuff += OnSubjectRemoveBuff;
        // When the target buff is already absent, Output fires at once, and since _trigger is also
        // set, it fires again after ChargeTime unless the target buff appears first.
        if (!instance.Subject.HasBuff(TargetBuff))
        {
            Output.Invoke();
        }
        _trigger = !instance.Subject.HasBuff(TargetBuff);
        Instance = instance;
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
        instance.Subject.OnCreateBuff -= OnSubjectCreateBuff;
        instance.Subject.OnRemoveBuff -= OnSubjectRemoveBuff;
    }

    /// <summary>
    /// Fires at most once per arming, because _trigger is cleared when Output fires.
    /// </summary>
    public void OnBuffTick(RuntimeBuff instance, float deltaTime)
    {
        if (_trigger)
        {
            _elapsedTime += deltaTime;
            if (_elapsedTime >= ChargeTime)
            {
                Output.Invoke();
                _trigger = false;
            }
        }
    }

    private void OnSubjectCreateBuff(RuntimeBuff instance)
    {
        if (instance.StaticData != TargetBuff)
        {
            return;
        }
        _trigger = false;
    }

    private void OnSubjectRemoveBuff(RuntimeBuff instance)
    {
        if (instance.StaticData != TargetBuff)
        {
            return;
        }
        _trigger = true;
        _elapsedTime = 0;
    }
}
