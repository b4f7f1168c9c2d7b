/*
 * Swaps an Image between an on and an off sprite to mirror the Toggle on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleToggle : MonoBehaviour
{
    public Sprite ToggleOn;
    public Sprite ToggleOff;
    public Image Image;

    private Toggle _toggle;
    
    private void Awake()
    {
        _toggle = GetComponent<Toggle>();
        _toggle.onValueChanged.AddListener(Call);
        
        // The current state is applied at once, because the listener fires only on later changes.
        Call(_toggle.isOn);
    }

    private void OnDestroy()
    {
        _toggle.onValueChanged.RemoveListener(Call);
    }

    private void Call(bool b)
    {
        Image.sprite = b ? ToggleOn : ToggleOff;
    }
}
