/*
 * While enabled, raises Next when HuangLaoBing picks something up, exposing the picked item's
 * data.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventOnHlbGotPick : MonoBehaviour
{
    public UnityEvent Next;
    
    private StaticDataPick _gotPick;
    public StaticDataPick GotPick => _gotPick;

    private void OnEnable()
    {
        EventChannelBus.Lib.OnHlbGotPick.AddListener(HandleHlbGotBing);
    }

    private void OnDisable()
    {
        EventChannelBus.Lib.OnHlbGotPick.RemoveListener(HandleHlbGotBing);
    }

    private void HandleHlbGotBing(EventChannelSO eventChannelSO)
    {
        var pick = eventChannelSO.GetFirstParaValue<StaticDataPick>();
        // Kept after the call, so GotPick holds the last pickup.
        _gotPick = pick;
        Next.Invoke();
    }
}
