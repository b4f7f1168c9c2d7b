/*
 * While the rebind tab is enabled, every HyInputManager action is disabled so key presses reach
 * the rebinding UI and not gameplay. On disable the actions are enabled again and the bindings
 * saved. The overlay panel is hidden in both cases.
 */
using UnityEngine;

public class OptionsTabRebind : MonoBehaviour
{
    public GameObject OverlayPanelGo;

    void OnEnable()
    {
        OnShow(true);
    }

    void OnDisable()
    {
        OnShow(false);
    }

    void OnShow(bool show)
    {
        if (show)
        {
            HyInputManager.Instance.SetAllActionEnable(false);
        }
        else
        {
            HyInputManager.Instance.SetAllActionEnable(true);
            // Saving happens only on disable, so bindings changed while the tab is open are stored
            // when it closes.
            HyInputManager.Instance.Save();
        }

        OverlayPanelGo.SetActive(false);
    }

    public void ResetBindings()
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
        HyInputManager.Instance.ResetBindings();
    }
}
