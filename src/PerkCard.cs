/*
 * Shop card for one perk. Refresh fills in the icon, title, description and trivia, the HuangBi
 * price and optional Jiong price, icons of replaced or prerequisite perks, the hero art, and the
 * next ult level for ult perks. The card listens to the ult-level attribute and refreshes when it
 * changes. Purchases check inventory capacity and funds, then give CardFsmHelper a callback that
 * takes the payment. The Jiong price is cached in Refresh and used later by TryPurchaseWithFace,
 * so Refresh must run before a face purchase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using ALRARO.VeldaRia;
using ALRARO;

public class PerkCard : MonoBehaviour
{
    [Header("Common")] public Image IconControl;
    public TextMeshProUGUI TitleControl;
    public TextMeshProUGUI DescControl;
    public TextMeshProUGUI PriceLabelControl;
    public TextMeshProUGUI PriceHuangBiControl;
    public TextMeshProUGUI PriceFaceControl;
    /// <summary>
    /// Must be assigned before Refresh or a purchase is attempted; it is not serialized, so it is
    /// always set at runtime.
    /// </summary>
    [NonSerialized] public StaticDataPerk Perk;
    public bool BuyWithJiong = true;
    
    public GameObject TriviaRoot;
    public TextMeshProUGUI TriviaControl;

    [Header("Replace")] public GameObject ReplaceRoot;

    public float MultipleReplaceScale = 0.75f;

    public Image ReplaceIconPrefab;
    public Transform ReplaceIconContainer;
    [NonSerialized] public RandomSequence<StaticDataPerk> Deck;
    [NonSerialized] public bool IsSale;

    [Header("Tavern Card")] public Image HeroFigControl;
    public Image BackgroundControl;

    [Header("Ult Card")] public TextMeshProUGUI CornerTextControl;
    public TextMeshProUGUI SubDescControl;
    public bool AllowRefreshUlt = true;

    private CardFsmHelper _cardHelper;
    private RuntimeAttribute _ultLevelAttr;
    /// <summary>
    /// Set only when BuyWithJiong is true; TryPurchaseWithFace passes this cached value to Beg.
    /// </summary>
    private int _jiong;

    void Awake()
    {
        TryGetComponent<CardFsmHelper>(out _cardHelper);
        _ultLevelAttr = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.UltLevel);
        // Subscribed in Awake and removed in OnDestroy, so a destroyed card gets no further
        // ult-level callbacks.
        _ultLevelAttr.OnValueChanged += HandleUltLevelChange;
    }

    void OnDestroy()
    {
        _ultLevelAttr.OnValueChanged -= HandleUltLevelChange;
    }

    public void Refresh()
    {
        IconControl.sprite = Perk.Icon;
        LocalizationManager.Apply(TitleControl, Perk.TitleKey);
        // The prefix icon is added after localization writes the title; reversing the order would
        // overwrite it.
        TitleControl.text = DataStorePerk.GetPrefixIconToItemTitle(Perk, true) + TitleControl.text;
        if (TriviaRoot != null)
        {
            TriviaRoot.SetActive(Perk.ShowTriviaInWiki);
        }

        if (Perk.ShowTriviaInWiki && TriviaControl)
        {
            LocalizationManager.Apply(TriviaControl, Perk.TriviaKey);
        }

        if (StaticDataPerkUtil.IsUlt(Perk))
        {
            string actionName = HyInputManager.Instance.GetActionName(HyInputManager.Instance.UltInputAction);
            // Ult descriptions take the bound ult input's name as a format argument, so the text
            // names the player's current key.
            LocalizationManager.Apply(DescControl, Perk.DescKey, actionName);
        }
        else
        {
            LocalizationManager.Apply(DescControl, Perk.DescKey);
        }

        int uiPrice = Perk.Price;

        if (BuyWithJiong)
        {
            _jiong = JiongSystem.Instance.PrizeToJiong(Perk.Price);
            // The combined label shows both prices; the two controls below show each price alone.
            PriceLabelControl.text = string.Format("<sprite name=huangbi>{0} / <sprite name=jiong>{1}",
                uiPrice, _jiong);
            PriceHuangBiControl.text = string.Format("{0}", uiPrice);
            PriceFaceControl.text = string.Format("{0}", _jiong);
        }
        else
        {
            PriceLabelControl.text = string.Format("<sprite name=huangbi>{0}", uiPrice);
        }

        if (ReplaceRoot != null)
        {
            // Hidden by default and shown only in two cases: an exclusive Can perk whose group
            // already has a held perk, or an Item perk with prerequisites.
            ReplaceRoot.SetActive(false);
            if (Perk.Type == PerkType.Can)
            {
                if (Perk.Exclusive)
                {
                    StaticDataPerk replacedPerk = PerkSystem.Instance.GetExclusivePerk(Perk.ExclusiveGroupKey);
                    if (replacedPerk)
                    {
                        ReplaceRoot.SetActive(true);
                        SetReplaceIcons(new[] { replacedPerk.Icon });
                    }
                }
            }

            if (Perk.Type == PerkType.Item)
            {
                if (Perk.PrerequisiteKeys != null && Perk.PrerequisiteKeys.Length > 0)
                {
                    var res = Perk.PrerequisiteKeys
                        .Select(DataStorePerk.GetPerk)
                        .Select(perk => perk.Icon);

                    ReplaceRoot.SetActive(true);
                    SetReplaceIcons(res);
                }
            }
        }

        StaticDataHero hero = Perk.BelongsToHero;
        // A perk with no hero leaves both sprites as they were.
        if (hero)
        {
            HeroFigControl.sprite = hero.IconWhole;
            BackgroundControl.sprite = hero.Background;
        }

        // Hidden first and shown only for ult perks, so a reused card never keeps ult text from a
        // previous perk.
        SetUltComponentsVisible(false);

        if (StaticDataPerkUtil.IsUlt(Perk))
        {
            SetUltComponentsVisible(true);
            RefreshUltLevel();
        }
    }

    void HandleUltLevelChange(RuntimeAttribute attribute)
    {
        if (!AllowRefreshUlt)
        {
            return;
        }

        // Runs a full Refresh, so a card must already have its Perk when the ult level changes.
        Refresh();
    }

    void SetUltComponentsVisible(bool show)
    {
        if (CornerTextControl != null)
        {
            CornerTextControl.gameObject.SetActive(show);
        }

        if (SubDescControl != null)
        {
            SubDescControl.gameObject.SetActive(show);
        }
    }

    void SetReplaceIcons(IEnumerable<Sprite> icons)
    {
        GameObjectUtil.DestroyChildren(ReplaceIconContainer, null);
        var iconAry = icons.ToArray();
        // Two or more icons shrink the container to MultipleReplaceScale (0.75 by default); a
        // single icon stays at full size.
        if (iconAry.Length > 1)
        {
            ReplaceIconContainer.transform.localScale = Vector3.one * MultipleReplaceScale;
        }
        else
        {
            ReplaceIconContainer.transform.localScale = Vector3.one;
        }

        foreach (var icon in iconAry)
        {
            var newIconI = Instantiate(ReplaceIconPrefab, ReplaceIconContainer);
            newIconI.sprite = icon;
            newIconI.gameObject.SetActive(true);
        }
    }

    void RefreshUltLevel()
    {
        RuntimeAttribute ultLevelAttr = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.UltLevel);
        int curLv = ultLevelAttr.GetModifiedValue();
        // Shows the next level, capped at the maximum: current 2 with max 3 gives 3, and current 3
        // with max 3 also gives 3.
        int nextLv = Mathf.Clamp(curLv + 1, curLv, ultLevelAttr.StaticData.MaxValue);
        string cornerKey = string.Format("ult_level_{0}", nextLv);
        string subDescKey = string.Format("{0}_{1}", Perk.DescKey, nextLv);

        LocalizationManager.Apply(CornerTextControl, cornerKey);
        LocalizationManager.Apply(SubDescControl, subDescKey);

        // Appended after Refresh has set the prefixed title, so the title ends with the corner
        // text.
        TitleControl.text = TitleControl.text + " " + CornerTextControl.text;
    }

    public void TryPurchaseWithHuangBi()
    {
        // Capacity is checked before funds, so a full inventory gives the inventory bark even when
        // money is short.
        if (!CanAcquireWithCapacity(Perk))
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_inventory_full");
            return;
        }

        int currentHuangBi = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi);
        if (currentHuangBi < Perk.Price)
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_poor_hb");
            return;
        }

        _cardHelper.HandlePayHuangBi(() =>
        {
            // Writes the balance read above minus the price, not a fresh reading taken when the
            // callback runs.
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, currentHuangBi - Perk.Price);

            if (BuyWithJiong)
            {
                EventChannelBus.Lib.OnHlbBuy.Trigger();
            }
        });
    }

    public void TryPurchaseWithFace()
    {
        if (!CanAcquireWithCapacity(Perk))
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_inventory_full");
            return;
        }

        _cardHelper.HandlePayFace(() => { JiongSystem.Instance.Beg(_jiong); });

        // Triggered right after the callback is handed over, not inside it, so it fires whether or
        // not the payment completes.
        EventChannelBus.Lib.OnHlbBeg.Trigger();
    }

    bool CanAcquireWithCapacity(StaticDataPerk perk)
    {
        if (perk.Type == PerkType.Item)
        {
            int ingredientCount = perk.PrerequisiteKeys.Length;
            // Prerequisite count adds to the empty slots: 0 empty with 2 prerequisites passes (0 +
            // 2 > 0), while 0 empty with no prerequisites fails.
            return InventorySystem.Instance.ItemSlots.GetEmptySlotCount() + ingredientCount > 0;
        }

        if (perk.Type == PerkType.Can)
        {
            return InventorySystem.Instance.CanSlots.GetEmptySlotCount() > 0;
        }

        // Perk types other than Item and Can never need a slot.
        return true;
    }
}
