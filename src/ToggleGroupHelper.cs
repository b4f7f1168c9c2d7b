/*
 * Joins a set of toggles into one ToggleGroup so only one is on at a time. Whenever a toggle turns
 * on, it plays a UI sound and raises OnGroupChanged, and it reports the selection as an index into
 * Toggles. Init must be called to set the starting toggle and wire the listeners. If no group is
 * assigned, Awake falls back to the ToggleGroup component on this object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public class ToggleGroupHelper : MonoBehaviour
{
    public CanvasGroup InteractiveGroup;
    public ToggleGroup ToggleGroup;
    public Toggle[] Toggles;

    public UnityEvent OnGroupChanged;

    private void Awake()
    {
        SetupToggleGroupIfNotSet();
    }

    public void Init(int activeIndex = 0)
    {
        for (int i = 0; i < Toggles.Length; i++)
        {
            Toggle toggle = Toggles[i];
            // Only the toggle at activeIndex starts on, so an index outside the array leaves every
            // toggle off.
            toggle.isOn = i == activeIndex;
            toggle.group = ToggleGroup;
            toggle.onValueChanged.AddListener(HandleValueChanged);
        }
    }

    public void SetInteractable(bool value)
    {
        InteractiveGroup.interactable = value;
    }

    public int GetActiveIndex()
    {
        Toggle activeToggle = ToggleGroup.GetFirstActiveToggle();
        // Returns -1 when no toggle is on or when the active one is not in Toggles.
        return System.Array.IndexOf(Toggles, activeToggle);
    }

    private void HandleValueChanged(bool value)
    {
        // Switching turns one toggle on and another off, and reacting only to true fires the sound
        // and event once per switch.
        if (value)
        {
            HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
            OnGroupChanged.Invoke();
        }
    }

    private void SetupTogglesInChildren()
    {
        SetupToggleGroupIfNotSet();

        Toggles = GetComponentsInChildren<Toggle>();
        foreach (Toggle toggle in Toggles)
        {
            toggle.group = ToggleGroup;
        }
    }

    private void SetupToggleGroupIfNotSet()
    {
        if (!ToggleGroup)
        {
            TryGetComponent(out ToggleGroup);
        }
    }
}
