/*
 * Relays raises of several event channels to one UnityEvent. With TriggerWhenDisabled it listens
 * from Awake to OnDestroy, so it keeps firing while disabled; otherwise only between OnEnable and
 * OnDisable. Next keeps the raising channel so listeners can read its parameters through
 * GetArgument0 and GetArgument1.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventChannelSOListener : MonoBehaviour
{
    public bool TriggerWhenDisabled;
    public EventChannelSO[] EventChannelSOArr;
    public UnityEvent OnEvent;

    private EventChannelSO _temp;

    private void Awake()
    {
        if (TriggerWhenDisabled)
        {
            On();
        }
    }

    private void OnDestroy()
    {
        if (TriggerWhenDisabled)
        {
            Off();
        }
    }

    private void OnEnable()
    {
        if (!TriggerWhenDisabled)
        {
            On();
        }
    }

    private void OnDisable()
    {
        if (!TriggerWhenDisabled)
        {
            Off();
        }
    }

    private void On()
    {
        foreach (var eventSO in EventChannelSOArr)
        {
            eventSO.AddListener(Next);
        }
    }

    private void Off()
    {
        foreach (var eventSO in EventChannelSOArr)
        {
            eventSO.RemoveListener(Next);
        }
    }

    /// <summary>
    /// _temp keeps the last channel after the call, so the argument getters read the most recent
    /// event.
    /// </summary>
    public void Next(EventChannelSO eventChannelSO)
    {
        _temp = eventChannelSO;
        OnEvent.Invoke();
    }

    public T GetArgument0<T>() => _temp.GetParaByIndex<T>(0);
    public T GetArgument1<T>() => _temp.GetParaByIndex<T>(1);
}
