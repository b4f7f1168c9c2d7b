/*
 * Wires a button on a friend panel: a click plays the UI click sound, tells the portal friend's
 * pawn to prepare, and sets the FriendPanel on the same object to fade out with interaction turned
 * off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PortalPanel : MonoBehaviour, IHyPanel
{
    public Button PortalButton;
    private Camera _camera;
    private FriendPanel _friendPanel;
    public void Awake()
    {
        _friendPanel = GetComponent<FriendPanel>();
        PortalButton.onClick.AddListener(OnClick);
    }

    private void OnDestroy()
    {
        PortalButton.onClick.RemoveListener(OnClick);
    }

    private void OnClick()
    {
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_BUTTON1);
        FriendManager.Instance.GetFriend(FriendType.Portal).FriendPawn.GetComponent<FriendPawnPortal>().ToPrepare();
        _friendPanel.ToFadeOutState();
        // Interaction is switched off right away, so further clicks during the fade do nothing.
        _friendPanel.SetInteractive(false);
    }

    public void RefreshContent()
    {
        
    }

    public void BeforeShowPanel()
    {
        
    }
}
