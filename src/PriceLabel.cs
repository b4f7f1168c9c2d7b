/*
 * Shows a price and a discount badge: the text displays the final price, and the badge shows the
 * rounded-down percentage off, appearing only when the price changed.
 */
using EvroVel.UIFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PriceLabel : MonoBehaviour
{
    [Header("Component")]
    public TextMeshProUGUI NormalTextControl;
    public TextMeshProUGUI DiscountLabelTextControl;
    public Transform PriceRoot;
    public GameObject DiscountLabelRoot;

    public void HidePrice()
    {
        PriceRoot.gameObject.SetActive(false);
    }
    
    public void ShowPrice(int before, int after)
    {
        PriceRoot.gameObject.SetActive(true);
        NormalTextControl.gameObject.SetActive(true);
        DiscountLabelRoot.gameObject.SetActive(true);
        NormalTextControl.text = PriceString(after);
        DiscountLabelTextControl.text = DiscountString(before, after);
        // The badge root is switched on above and then hidden here when there is no discount.
        DiscountLabelRoot.SetActive(before != after);
    }

    private string PriceString(int value, bool strike = false)
    {
        var res = $"{value}";
        if (strike)
            return $"<s>{res}</s>";
        return res;
    }

    private string DiscountString(int before, int after)
    {
        // A price of zero always shows a full discount, whatever the original price.
        if (after == 0)
        {
            return $"100%OFF";
        }
        // The percentage is rounded down. For example, 200 down to 150 gives 100 − 75 = 25, shown
        // as "25%OFF".
        return $"{Mathf.FloorToInt(100 - ((float)after / before * 100))}%OFF";
    }
}
