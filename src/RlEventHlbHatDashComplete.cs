/*
 * While enabled, forwards the finish of HuangLaoBing's hat dash skill as an event carrying that
 * character's actor.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventHlbHatDashComplete : MonoBehaviour
{
    public UnityEvent<ActorComponentBase> OnHlbHatDashComplete;

    private void OnEnable()
    {
        EventChannelBus.Lib.OnHlbSkillHatDashFinish.AddListener(HandleHlbHatDashComplete);
    }

    private void OnDisable()
    {
        EventChannelBus.Lib.OnHlbSkillHatDashFinish.RemoveListener(HandleHlbHatDashComplete);
    }

    /// <summary>
    /// The actor comes from BattleLogic, not from the channel's parameters.
    /// </summary>
    private void HandleHlbHatDashComplete(EventChannelSO eventChannelSO)
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        OnHlbHatDashComplete.Invoke(hlb.AcBase);
    }
    
}
