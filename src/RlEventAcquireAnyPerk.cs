/*
 * Relays every perk acquisition from PerkSystem to a UnityEvent while this object lives,
 * subscribing in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventAcquireAnyPerk : MonoBehaviour
{
    public UnityEvent OnAcquirePerk;
    public RuntimePerk AcquiredPerk { get; private set; }

    private void Start()
    {
        PerkSystem.Instance.OnAcquirePerk += HandleAcquirePerk;
    }

    private void OnDestroy()
    {
        PerkSystem.Instance.OnAcquirePerk -= HandleAcquirePerk;
    }

    private void HandleAcquirePerk(RuntimePerk perk)
    {
        // AcquiredPerk is set only while listeners run, so it is readable from them and null at
        // any other time.
        AcquiredPerk = perk;
        OnAcquirePerk.Invoke();
        AcquiredPerk = null;
    }
}
