/*
 * Shop card for raising an element's level. Refresh shows the icon, title and price, plus a
 * description built from a preview of the level change. The purchase method pays in huangbi
 * through the CardFsmHelper when the balance is enough. Element, Deck and DeltaLevel are set by
 * the panel that spawns the card.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class ElementCard : MonoBehaviour
{
    public string DescTemplate;
    public Image IconControl;
    public TextMeshProUGUI TitleControl;
    public TextMeshProUGUI DescControl;
    public TextMeshProUGUI PriceLabelControl;

    [NonSerialized] public StaticDataElement Element;
    [NonSerialized] public RandomSequence<StaticDataElement> Deck;
    [NonSerialized] public int DeltaLevel;

    private CardFsmHelper _cardHelper;


    private void Awake()
    {
        TryGetComponent(out _cardHelper);
    }


    #region

    public void Refresh()
    {
        IconControl.sprite = Element.Icon;
        LocalizationManager.Apply(TitleControl, Element.TitleKey);
        DescControl.text = BuildDesc();
        int huangbi = Element.Price;
        PriceLabelControl.text = $"<sprite name=huangbi>{huangbi}";
    }


    public void TryPurchaseWithHuangBi()
    {
        int currentHuangBi = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi);
        if (currentHuangBi >= Element.Price)
        {
            _cardHelper.HandlePayHuangBi(
                () => { MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, currentHuangBi - Element.Price); });

            return;
        }

        BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_poor_hb");
    }

    #endregion

    private string BuildDesc()
    {
        ElementSystem.Instance.PreviewAlterResult(Element, DeltaLevel, out int before, out int after);

        string attributeName = LocalizationManager.Get(Element.AttributeToBeModify.TitleKey);
        // Divides by 100 and truncates to one decimal, so 1257 becomes 12.5 and 999 becomes 9.9.
        int bf = Mathf.FloorToInt(before / 100f * 10f);
        int af = Mathf.FloorToInt(after / 100f * 10f);
        float bfInF = bf / 10f;
        float afInF = af / 10f;

        // DescTemplate receives the attribute name as {0}, the old value as {1} and the new value
        // as {2}.
        return string.Format(DescTemplate, attributeName, bfInF, afInF);
    }
}
