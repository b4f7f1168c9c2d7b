/*
 * While enabled, forwards both base and double jumps of HuangLaoBing as one event carrying that
 * character's actor.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventHlbJump : MonoBehaviour
{
    public UnityEvent<ActorComponentBase> OnHlbJump;
    
    private void OnEnable()
    {
        EventChannelBus.Lib.OnHlbJumpBase.AddListener(HandleHlbJump);
        EventChannelBus.Lib.OnHlbJumpDouble.AddListener(HandleHlbJump);
    }

    private void OnDisable()
    {
        EventChannelBus.Lib.OnHlbJumpBase.RemoveListener(HandleHlbJump);
        EventChannelBus.Lib.OnHlbJumpDouble.RemoveListener(HandleHlbJump);
    }

    /// <summary>
    /// Both channels share this handler, so listeners cannot tell which kind of jump occurred.
    /// </summary>
    private void HandleHlbJump(EventChannelSO eventChannelSO)
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        OnHlbJump.Invoke(hlb.AcBase);
    }
}
