/*
 * Drives one perk card in the UI: Refresh fills the title, description, icon, corner mark and
 * background from a perk's static data, or shows a placeholder when there is none. Ultimate perks
 * also get level-specific corner and numeric text, appended to the title after it has been built.
 * ShowFocus sets a target scale that Update eases toward every frame, and ShowFadeIn plays a short
 * slide-and-fade on the card.
 */
using System;
using EvroVel.Tool;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;
using ALRARO;

public class EscPerkPreview : MonoBehaviour
{
    /// <summary>
    /// Last perk rendered; it lets Refresh skip repeat calls and is cleared on a null perk so the
    /// same perk renders again later.
    /// </summary>
    private StaticDataPerk _perk;
    public StaticDataPerk Perk => _perk;
    
    public GameObject PlaceHolder;

    public RectTransform CardTrans;
    private CanvasGroup _cardCanvasGroup;
    public GameObject FireGo;
    public GameObject PinGo;

    [Header("Components")]
    public TextMeshProUGUI Title;
    public Image Bg;
    public Image Icon;
    public GameObject IconFrame;
    public TextMeshProUGUI IconCorner;
    public TextMeshProUGUI StaticDesc;
    public TextMeshProUGUI NumericDesc;

    [Header("Backgrounds")]
    public Sprite ItemBgSprite;
    public Sprite CostumeBgSprite;
    public Sprite TreeBgSprite;
    
    private float _targetScale = 1f;

    private void Awake()
    {
        // Cached here because ShowFadeIn drives this group's alpha.
        _cardCanvasGroup = CardTrans.GetComponent<CanvasGroup>();
    }

    private void Update()
    {
        Vector3 target = Vector3.one * _targetScale;
        // Closes 60% of the remaining gap each frame, so scaling from 1 toward 1.05 gives 1.03
        // after one frame.
        transform.localScale = Vector3.Lerp(transform.localScale, target, 0.6f);
    }

    public void Refresh(StaticDataPerk staticDataPerk)
    {
        FireGo.gameObject.SetActive(false);

        if (!staticDataPerk)
        {
            _perk = null;
            
            CardTrans.gameObject.SetActive(false);
            PlaceHolder.gameObject.SetActive(true);
            return;
        }

        // On a repeated perk only the fire effect hidden above changes.
        if (_perk == staticDataPerk)
        {
            return;
        }

        _perk = staticDataPerk;

        CardTrans.gameObject.SetActive(true);
        PlaceHolder.gameObject.SetActive(false);

        LocalizationManager.Apply(Title, _perk.TitleKey);
        // Localization writes Title.text first, so the prefix is prepended to the localized
        // result.
        Title.text = DataStorePerk.GetPrefixIconToItemTitle(_perk, true) + Title.text;

        if (Perk.ExclusiveGroupKey == "Ult")
        {
            var actionName = HyInputManager.Instance.GetActionName(HyInputManager.Instance.UltInputAction);
            LocalizationManager.Apply(StaticDesc, Perk.DescKey, actionName);
        }
        else
        {
            LocalizationManager.Apply(StaticDesc, Perk.DescKey);
        }

        if (_perk.Icon)
        {
            Icon.sprite = _perk.Icon;
        }

        // Ult specified. Hidden before the corner text is refreshed, which shows it again when set.
        SetUltComponentsVisible(false);

        // Refresh corner text.
        IconCorner.gameObject.SetActive(_perk.CornerMarkText != "");
        IconCorner.text = _perk.CornerMarkText;
        IconCorner.color = _perk.CornerMarkColor;

        // Must run after the title is built, since RefreshUlt appends the level text to it.
        if (StaticDataPerkUtil.IsUlt(Perk))
        {
            SetUltComponentsVisible(true);
            RefreshUlt();
        }

        // Types not listed keep the previous background and frame state.
        switch (_perk.Type)
        {
            case PerkType.Tavern:
                IconFrame.gameObject.SetActive(true);
                Bg.sprite = _perk.BelongsToHero.Background;
                break;
            case PerkType.Tree:
                IconFrame.gameObject.SetActive(true);
                Bg.sprite = TreeBgSprite;
                break;
            case PerkType.Item:
                IconFrame.gameObject.SetActive(false);
                Bg.sprite = ItemBgSprite;
                break;
            case PerkType.Costume:
                IconFrame.gameObject.SetActive(true);
                Bg.sprite = CostumeBgSprite;
                break;
        }
    }

    private void SetUltComponentsVisible(bool show)
    {
        if(IconCorner)
            IconCorner.gameObject.SetActive(show);
        if(NumericDesc)
            NumericDesc.gameObject.SetActive(show);
    }

    private void RefreshUlt()
    {
        var ultAttribute = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.UltLevel);
        var modifiedValue = ultAttribute.GetModifiedValue();
        // Only caps the value at MaxValue: with a value of 7 and a maximum of 5 the level used is
        // 5, while a value below the maximum passes through unchanged.
        var safeDisplayLevel = Mathf.Clamp(modifiedValue, modifiedValue, ultAttribute.StaticData.MaxValue);

        var cornerKey = $"ult_level_{safeDisplayLevel}";
        var descKey = $"{Perk.DescKey}_{safeDisplayLevel}";
        LocalizationManager.Apply(IconCorner, cornerKey);
        LocalizationManager.Apply(NumericDesc, descKey);
        // Reads IconCorner.text, so it relies on the localization applied just above.
        Title.text = Title.text + " " + IconCorner.text;
    }

    public void ShowPin(bool pin)
    {
        PinGo.SetActive(pin);
    }
    
    public void ShowFocus(bool focus)
    {
        FireGo.gameObject.SetActive(focus);
        // Update eases the card toward this scale rather than jumping to it.
        _targetScale = focus ? 1.05f : 1;
    }

    public void ShowFadeIn()
    {
        // Over 0.1 seconds the card rises from 15 units below its anchor to its anchor while its
        // alpha goes from 0.9 to 1.
        DOVirtual.Float(0, 1, 0.1f, f =>
        {
            CardTrans.anchoredPosition = Vector2.down * Utility.Remap(f, 0, 1, 15, 0);
            _cardCanvasGroup.alpha = Utility.Remap(f, 0, 1, 0.9f, 1);
        });
    }
}
