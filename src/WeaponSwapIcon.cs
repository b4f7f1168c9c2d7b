/*
 * A toggle-backed icon for one weapon. Init binds the weapon, sprite, toggle group and value
 * listener. Update fades the CanvasGroup toward OnAlpha or OffAlpha by toggle state. Turning the
 * toggle on raises OnSelect with the weapon.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using ALRARO;
using ALRARO.VeldaRia;

public class WeaponSwapIcon : MonoBehaviour
{
    [Header("Components")]
    public CanvasGroup AlphaControl;
    public Image IconControl;
    public UnityEvent<StaticDataWeapon> OnSelect;

    public float OnAlpha = 1f;
    public float OffAlpha = 0.8f;

    private Toggle _toggle;
    private StaticDataWeapon _weapon;
    private float _targetAlpha = 1f;
    public StaticDataWeapon Weapon => _weapon;

    private void Update()
    {
        _targetAlpha = _toggle.isOn ? OnAlpha : OffAlpha;
        // Fixed factor, not time-scaled: the gap shrinks to 40% each frame, so 0.8 toward 1
        // reaches about 0.987 after three frames.
        AlphaControl.alpha = Mathf.Lerp(AlphaControl.alpha, _targetAlpha, 0.6f);
    }

    public void Init(StaticDataWeapon weapon, ToggleGroup toggleGroup, bool selected)
    {
        _weapon = weapon;
        IconControl.sprite = weapon.Icon;
        // Init must run before the first Update or SetInteractable, since both use the Toggle
        // fetched here from the same object.
        TryGetComponent(out _toggle);
        // isOn is set before the listener is added, so the initial selection raises no OnSelect.
        _toggle.isOn = selected;
        _toggle.group = toggleGroup;
        _toggle.onValueChanged.AddListener(OnValueChanged);
    }

    public void SetInteractable(bool interactable)
    {
        _toggle.interactable = interactable;
    }

    private void OnValueChanged(bool value)
    {
        // Only on-transitions raise OnSelect; being switched off by the group is ignored.
        if (value)
        {
            OnSelect.Invoke(_weapon);
        }
    }
}
