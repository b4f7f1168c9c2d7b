/*
 * While enabled, forwards each HuangLaoBing stomp as an event carrying the actor that was hit.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventHlbStomp : MonoBehaviour
{
    public UnityEvent<ActorComponentBase> OnHlbStomp;

    private void OnEnable()
    {
        EventChannelBus.Lib.OnHlbStomp.AddListener(HandleHlbStomp);
    }

    private void OnDisable()
    {
        EventChannelBus.Lib.OnHlbStomp.RemoveListener(HandleHlbStomp);
    }

    private void HandleHlbStomp(EventChannelSO eventChannelSO)
    {
        // The channel's first parameter is the struck HurtBox; its owning actor is passed on.
        var hurtBox = eventChannelSO.GetFirstParaValue<HurtBox>();
        OnHlbStomp.Invoke(hurtBox.AcHurt.AcBase);
    }
}
