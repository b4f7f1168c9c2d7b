/*
 * Options window with four tabs, each shown or hidden by its own Toggle. Show opens or closes
 * RootGo, reselects the audio tab, and disables all input actions while open. Escape closes the
 * window. Toggle listeners are bound only while this component is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class OptionsPanel : MonoBehaviour
{
    [Serializable] 
    public class Wrapper
    {
        public Toggle Toggle;
        public OptionsTab Tab;
    }
    
    public GameObject RootGo;
    
    public Wrapper WrapperAudio;
    public Wrapper WrapperGraphics;
    public Wrapper WrapperInput;
    public Wrapper WrapperMiscellaneous;
    
    private static OptionsPanel _instance;

    private bool _isShowing;
    public bool IsShowing => _isShowing;

    private void Awake()
    {
        _instance = this;
        RootGo.SetActive(false);
        
    }

    private void Update()
    {
        if (!RootGo.activeSelf)
        {
            return;
        }

        // Checked only while RootGo is active, so Escape does nothing when the window is closed.
        if (HyInputManager.GetKeyboardWasPressedThisFrame(Key.Escape))
        {
            Show(false);
        }
    }

    private void OnEnable()
    {
        WrapperAudio.Toggle.onValueChanged.AddListener(WrapperAudio.Tab.Show);
        WrapperGraphics.Toggle.onValueChanged.AddListener(WrapperGraphics.Tab.Show);
        WrapperInput.Toggle.onValueChanged.AddListener(WrapperInput.Tab.Show);
        WrapperMiscellaneous.Toggle.onValueChanged.AddListener(WrapperMiscellaneous.Tab.Show);
    }

    private void OnDisable()
    {
        WrapperAudio.Toggle.onValueChanged.RemoveListener(WrapperAudio.Tab.Show);
        WrapperGraphics.Toggle.onValueChanged.RemoveListener(WrapperGraphics.Tab.Show);
        WrapperInput.Toggle.onValueChanged.RemoveListener(WrapperInput.Tab.Show);
        WrapperMiscellaneous.Toggle.onValueChanged.RemoveListener(WrapperMiscellaneous.Tab.Show);
    }

    public void Show(bool show)
    {
        _isShowing = show;
        // Setting isOn raises onValueChanged only when the value changes, so the next line shows
        // or hides the audio tab explicitly either way.
        WrapperAudio.Toggle.isOn = true;
        WrapperAudio.Tab.Show(_isShowing);
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
        
        if (show)
        {
            RootGo.SetActive(true);
            // Actions stay disabled until Show(false) runs.
            HyInputManager.Instance.SetAllActionEnable(false);
        }
        else
        {
            RootGo.SetActive(false);
            HyInputManager.Instance.SetAllActionEnable(true);
        }
    }
}
