/*
 * A button that raises OnDonate with itself and an amount: its fixed Amount, or in AllIn mode the
 * whole coin balance read at click time.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class DonationButton : MonoBehaviour
{
    [SerializeField] private DonateType Type;
    public int Amount;

    public Button Button;
    public CanvasGroup Stamp;

    public UnityEvent<DonationButton, int> OnDonate;

    private void OnEnable()
    {
        // Adding on enable and removing on disable keeps the listener from piling up across enable
        // cycles.
        this.Button.onClick.AddListener(OnButtonClick);
    }

    private void OnDisable()
    {
        this.Button.onClick.RemoveListener(OnButtonClick);
    }

    private void OnButtonClick()
    {
        switch (this.Type)
        {
            case DonateType.FixedAmount:
                this.OnDonate.Invoke(this, this.Amount);
                break;
            case DonateType.AllIn:
                this.OnDonate.Invoke(this, ALRARO.VeldaRia.HuangBiSystem.Instance.Coin);
                break;
        }
    }

    private enum DonateType
    {
        FixedAmount,
        AllIn
    }
}
