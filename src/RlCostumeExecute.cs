/*
 * Keeps an on/off state that each press of the R key flips. Every flip notifies OnChanged
 * listeners with the new value and plays a UI sound. The perk acquire and remove hooks do nothing,
 * and the state starts as enabled.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using ALRARO.VeldaRia;

public class RlCostumeExecute : MonoBehaviour, IPerkAcquireHandler, IPerkRemoveHandler
{
    private const Key AutoToggleKey = Key.R;

    public float RadiusMul = 1f;

    public bool IsEnable { get; private set; } = true;

    public event Action<bool> OnChanged;

    public void OnAcquirePerk()
    {
    }

    public void OnRemovePerk()
    {
    }

    public void Update()
    {
        // The key is checked once per frame, so a first press turns the state from true to false
        // and a second press turns it back to true.
        if (HyInputManager.GetKeyboardWasPressedThisFrame(AutoToggleKey))
        {
            IsEnable = !IsEnable;
            OnChanged?.Invoke(IsEnable);
            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_COMMON);
        }
    }
}
