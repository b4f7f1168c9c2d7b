/*
 * Raises OnCombatEnd whenever the OnStageSekiroStart channel fires while this component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventCombatEnd : MonoBehaviour
{
    public UnityEvent OnCombatEnd;

    private void OnEnable()
    {
        EventChannelBus.Lib.OnStageSekiroStart.AddListener(HandleCombatEnd);
    }

    private void OnDisable()
    {
        EventChannelBus.Lib.OnStageSekiroStart.RemoveListener(HandleCombatEnd);
    }

    private void HandleCombatEnd(EventChannelSO eventChannelSO)
    {
        OnCombatEnd.Invoke();
    }
}
