/*
 * Modal popup that disables all input actions while its root is shown and re-enables them on exit;
 * Escape closes it only while the root is active.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class ModalWindow : MonoBehaviour
{
    public GameObject RootGo;
    public UnityEvent OnShow;
    public bool IsShowing { get; private set; }

    private void Update()
    {
        if (!RootGo.activeSelf)
            return;
        if (HyInputManager.GetKeyboardWasPressedThisFrame(Key.Escape))
        {
            ExitModal();
        }
    }

    public void ShowModal()
    {
        // Input is turned off before OnShow runs, and ExitModal turns it back on, so the two calls
        // must be paired.
        HyInputManager.Instance.SetAllActionEnable(false);
        RootGo.SetActive(true);
        OnShow.Invoke();
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
        IsShowing = true;
    }

    public void ExitModal()
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
        RootGo.SetActive(false);
        HyInputManager.Instance.SetAllActionEnable(true);
        IsShowing = false;
    }

    public void ExitGame()
    {
        BootLogic.Instance.Quit();
    }
}
