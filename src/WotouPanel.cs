/*
 * Settings panel for Wotou mode: Refresh copies the current mode into a two-toggle group and locks
 * the group outside the lobby. A toggle change writes the mode back and saves at once.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class WotouPanel : MonoBehaviour
{
    public ToggleGroupHelper GroupController;
    public GameObject SubtitleGo;

    public void Refresh()
    {
        // Index 1 means the mode is on, and 0 means it is off.
        var toggleIndex = WotouSystem.Instance.GetWotouMode() ? 1 : 0;
        GroupController.Init(toggleIndex);
        var lobbyResult = BattleLogic.Instance.TryGetLobbyOnCurrentState();
        var inLobby = lobbyResult != null;
        GroupController.SetInteractable(inLobby);
        SubtitleGo.SetActive(!inLobby);
    }

    public void HandleGroupChanged()
    {
        var toggleIndex = GroupController.GetActiveIndex();
        WotouSystem.Instance.SetWotouMode(toggleIndex == 1);
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
        HySaveSystem.Instance.SaveCurrentData();
    }
}
