/*
 * Wraps the Input System for gameplay code through static calls on a singleton set in Awake.
 * Gameplay actions are read by name from the PlayerInput component's action asset, either as
 * triggered this frame or as a value above 0.1, while the mouse and keyboard helpers read devices
 * directly. Mute silences movement, jump, crouch and skill queries but not pause or raw device
 * reads. Binding overrides are kept as JSON in PlayerPrefs under "rebinds": applied in Awake and
 * written by Save.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class HyInputManager : MonoBehaviour
{
    [System.Serializable]
    public class CursorWrapper
    {
        public Texture2D CursorTexture;
        public Vector2 Hotspot = new Vector2(16, 0);
    }

    public CursorWrapper[] AllCursor;

    /// <summary>
    /// Every static accessor goes through this instance, so Awake must have run before any of them
    /// is called.
    /// </summary>
    private static HyInputManager _instance;
    public static HyInputManager Instance => _instance;

    private Vector2 _currentMouseWorldPos;
    private Camera _mainCamera;
    public bool Mute;
    private PlayerInput _playerInput;
    public InputActionReference UltInputAction;

    public static Vector2 CurrentMouseWorldPos => _instance._currentMouseWorldPos;

    /// <summary>
    /// Looks up the binding's display text under a "key_" prefix in LocalizationManager and returns
    /// the localized text when found, the raw display string otherwise.
    /// </summary>
    public string GetActionName(InputAction action)
    {
        string asciiName = action?.GetBindingDisplayString();
        if (LocalizationManager.TryGet("key_" + asciiName, out string pInvokeString))
        {
            return pInvokeString;
        }

        return asciiName;
    }

    /// <summary>
    /// PlayerInput has to be fetched before Load, which applies the saved overrides to its actions.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        Mute = false;
        _playerInput = GetComponent<PlayerInput>();
        Load();
    }

    /// <summary>
    /// The camera is picked up from CameraManager once it exists, and from the next frame on the
    /// mouse position is converted every frame. Casting to Vector2 first leaves z at 0 for
    /// ScreenToWorldPoint.
    /// </summary>
    void Update()
    {
        if (_mainCamera)
        {
            Vector3 mouseScreenPos = (Vector2)Mouse.current.position.ReadValue();
            _currentMouseWorldPos = _mainCamera.ScreenToWorldPoint(mouseScreenPos);
        }
        else if (CameraManager.Instance)
        {
            _mainCamera = CameraManager.Instance.MainCam;
        }
    }

    /// <summary>
    /// Move is read as a single float axis; while muted the result is 0.
    /// </summary>
    public static float GetLeftStick()
    {
        if (_instance.Mute)
        {
            return 0f;
        }

        return _instance._playerInput.actions["Move"].ReadValue<float>();
    }

    public static bool GetMouseLeftButtonPressed()
    {
        return Mouse.current.leftButton.wasPressedThisFrame;
    }

    public static bool GetMouseLeftButtonStay()
    {
        return Mouse.current.leftButton.isPressed;
    }

    public static bool GetMouseMiddleButtonWasPressedThisFrame()
    {
        return Mouse.current.middleButton.wasPressedThisFrame;
    }

    public static Vector2 GetScroll()
    {
        return Mouse.current.scroll.ReadValue();
    }

    public static bool GetKeyboardWasPressedThisFrame(Key key)
    {
        return Keyboard.current[key].wasPressedThisFrame;
    }

    public static bool GetKeyboardIsPressed(Key key)
    {
        return Keyboard.current[key].isPressed;
    }

    public static bool GetJumpKey(GetKeyTypeEnum getKeyType)
    {
        if (_instance.Mute)
        {
            return false;
        }

        return Get("Jump", getKeyType);
    }

    public static bool GetCrouchKey(GetKeyTypeEnum getKeyType)
    {
        if (_instance.Mute)
        {
            return false;
        }

        return Get("Crouch", getKeyType);
    }

    /// <summary>
    /// Maps each skill slot to its action name; any slot not listed throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static bool GetSkillKey(HlbHandleSkill.SkillSlot skillSlot, GetKeyTypeEnum getKeyType)
    {
        if (_instance.Mute)
        {
            return false;
        }

        switch (skillSlot)
        {
            case HlbHandleSkill.SkillSlot.Primary:
                return Get("ActionBase", getKeyType);
            case HlbHandleSkill.SkillSlot.Secondary:
                return Get("ActionSpecial", getKeyType);
            case HlbHandleSkill.SkillSlot.Hat:
                return Get("ActionHat", getKeyType);
            case HlbHandleSkill.SkillSlot.Ult:
                return Get("ActionUlt", getKeyType);
            case HlbHandleSkill.SkillSlot.Execute:
                return Get("ActionExecute", getKeyType);
            case HlbHandleSkill.SkillSlot.Can1:
                return Get("ActionCan1", getKeyType);
            case HlbHandleSkill.SkillSlot.Can2:
                return Get("ActionCan2", getKeyType);
            case HlbHandleSkill.SkillSlot.Can3:
                return Get("ActionCan3", getKeyType);
            case HlbHandleSkill.SkillSlot.Can4:
                return Get("ActionCan4", getKeyType);
        }

        throw new ArgumentOutOfRangeException(nameof(skillSlot), skillSlot, null);
    }

    /// <summary>
    /// Pause ignores Mute, so it still works while gameplay input is silenced.
    /// </summary>
    public static bool GetPauseKey(GetKeyTypeEnum getKeyType)
    {
        return Get("Pause", getKeyType);
    }

    /// <summary>
    /// Down uses triggered, true on the frame the action fired; Stay counts a value above 0.1 as
    /// held, so 0.5 is held and 0.05 is not.
    /// </summary>
    static bool Get(string name, GetKeyTypeEnum getKeyType)
    {
        switch (getKeyType)
        {
            case GetKeyTypeEnum.Down:
                return _instance._playerInput.actions[name].triggered;
            case GetKeyTypeEnum.Stay:
                return _instance._playerInput.actions[name].ReadValue<float>() > 0.1f;
        }

        throw new ArgumentOutOfRangeException(nameof(getKeyType), getKeyType, null);
    }

    private void Load()
    {
        string rebinds = PlayerPrefs.GetString("rebinds");
        if (!string.IsNullOrEmpty(rebinds))
        {
            _playerInput.actions.LoadBindingOverridesFromJson(rebinds);
        }
    }

    public void Save()
    {
        string rebinds = _playerInput.actions.SaveBindingOverridesAsJson();
        PlayerPrefs.SetString("rebinds", rebinds);
    }

    /// <summary>
    /// Deleting the key and then calling Save leaves "rebinds" holding the JSON of an empty
    /// override set once every map's overrides are removed.
    /// </summary>
    public void ResetBindings()
    {
        PlayerPrefs.DeleteKey("rebinds");
        foreach (InputActionMap map in _playerInput.actions.actionMaps)
        {
            map.RemoveAllBindingOverrides();
        }

        Save();
    }

    /// <summary>
    /// Enables or disables every action map of the asset together.
    /// </summary>
    public void SetAllActionEnable(bool enable)
    {
        foreach (InputActionMap map in _playerInput.actions.actionMaps)
        {
            if (enable)
            {
                map.Enable();
            }
            else
            {
                map.Disable();
            }
        }
    }
}
