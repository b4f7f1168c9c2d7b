/*
 * A language picker. Awake builds one toggle per available language code and hides the panel.
 * Show(true) syncs the toggles to the current language and disables game input, and Show(false),
 * Escape, Cancel or HandleClickBlack hide the panel again and re-enable input. Toggle changes only
 * record the chosen code; ApplyAndExit sets the language, saves if a save is loaded and restarts
 * the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class LanguagePanel : MonoBehaviour
{
    public string LanguageButtonKeyPattern;

    public GameObject LanguageButtonPrefab;

    public Transform LanguageButtonContainer;

    public ToggleGroup Group;

    public GameObject RootGo;

    private bool _isShowing;

    /// <summary>
    /// Holds the pending choice, which only ApplyAndExit applies.
    /// </summary>
    private string _selectedLanguageCode;

    public bool IsShowing => _isShowing;


    private void Awake()
    {
        SpawnLanguageButtons();

        RootGo.SetActive(false);
    }

    private void Update()
    {
        // Escape is only checked while the panel is visible.
        if (!RootGo.activeSelf)
        {
            return;
        }

        if (HyInputManager.GetKeyboardWasPressedThisFrame(Key.Escape))
        {
            Show(false);
        }
    }

    public void HandleToggleValueChanged(bool value)
    {
        // Show calls RefreshCurrentLanguageCode before it sets _isShowing, so the toggle changes
        // made while opening are ignored here, and only clicks made while the panel shows record a
        // code. The toggle that turns off reports false and is skipped, while the one turning on
        // records its code.
        if (!_isShowing) return;
        if (value)
        {
            var selectedToggle = Group.GetFirstActiveToggle();
            _selectedLanguageCode = _languageCodeByToggle[selectedToggle];
        }
    }

    private void RefreshCurrentLanguageCode()
    {
        _selectedLanguageCode = LocalizationManager.CurrentLanguageCode;
        Debug.Log("current language code: " + _selectedLanguageCode);
        foreach (var toggle_code in _languageCodeByToggle)
        {
            var code = toggle_code.Value;
            var toggle = toggle_code.Key;
            // Turns on the toggle whose code matches the current language and turns every other
            // toggle off.
            toggle.isOn = code == _selectedLanguageCode;
        }
    }

    public void Show(bool value)
    {
        RootGo.SetActive(value);
        if (value)
        {
            RefreshCurrentLanguageCode();
            HyInputManager.Instance.SetAllActionEnable(false);
        }
        else
        {
            HyInputManager.Instance.SetAllActionEnable(true);
        }

        // The sound plays on both opening and closing.
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, this.gameObject);
        _isShowing = value;
    }

    public void ApplyAndExit()
    {
        LocalizationManager.Instance.SetCurrentLanguage(_selectedLanguageCode);
        if (HySaveSystem.Instance.IsReady)
        {
            Debug.Log("已加载存档，切换语言时保存游戏进度");
            HySaveSystem.Instance.SaveCurrentData();
        }
        else
        {
            Debug.Log("未加载存档，切换语言时不保存游戏进度");
        }
        // Show(true) turned the game's input off; the restart keeps the input manager, so it is turned back on.
        HyInputManager.Instance.SetAllActionEnable(true);
        BootLogic.Instance.Restart(false, BootLogic.RestartReasonEnum.Language);
    }

    public void Cancel()
    {
        Show(false);
    }

    /// <summary>
    /// Filled by SpawnLanguageButtons and maps each spawned toggle to its language code.
    /// </summary>
    private readonly Dictionary<Toggle, string> _languageCodeByToggle = new();

    private void SpawnLanguageButtons()
    {
        _languageCodeByToggle.Clear();
        // Existing children are destroyed first, so rebuilding the list does not duplicate the
        // buttons.
        GameObjectUtil.DestroyChildren(LanguageButtonContainer);
        foreach (var code in LocalizationManager.Instance.AllLanguageCode)
        {
            var buttonInstance = Instantiate(LanguageButtonPrefab, LanguageButtonContainer);
            var toggle = buttonInstance.GetComponent<Toggle>();
            toggle.group = Group;
            toggle.onValueChanged.AddListener(HandleToggleValueChanged);
            var localizationItem = buttonInstance.GetComponentInChildren<LocalizationItem>();
            // The pattern takes the code as {0}, so "lang_{0}" with "en" gives the key "lang_en".
            localizationItem.Key = string.Format(LanguageButtonKeyPattern, code);
            localizationItem.Apply();
            _languageCodeByToggle[toggle] = code;
        }
    }

    public void HandleClickBlack()
    {
        Show(false);
    }
}
