/*
 * Opens the lobby gate when ToPhase2 is called and closes it on the boss-bye event. The close only
 * happens while this component is enabled, because the listener is added in OnEnable and removed
 * in OnDisable.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class FinalBossStage : MonoBehaviour
{
    public LobbyGate LobbyGateController;
    
    private void OnEnable()
    {
        EventChannelBus.Instance.EventChannelLib.OnBossBye.AddListener(HandleBossBye);
    }

    private void OnDisable()
    {
        EventChannelBus.Instance.EventChannelLib.OnBossBye.RemoveListener(HandleBossBye);
    }

    public void ToPhase2()
    {
        LobbyGateController.OpenTheDoor(null);
    }

    private void HandleBossBye(EventChannelSO eventData)
    {
        if (eventData.GetParaByIndex<bool>(1)) return; //意味着弹反了
        
        LobbyGateController.CloseTheDoor();
    }
}
