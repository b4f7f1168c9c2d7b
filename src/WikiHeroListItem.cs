/*
 * Hero row showing the localized title, half icon and background. A red-dot badge is shown and
 * initialized only when reward markers are allowed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class WikiHeroListItem : MonoBehaviour, IRefreshable
{
    public StaticDataHero Hero;
    public bool AllowAcquireBing;

    [Header("Component")]
    public TextMeshProUGUI TitleControl;
    public Image HeroIconControl;
    public Image HeroBgControl;
    public WikiRedDot RedDot;

    public void Refresh()
    {
        LocalizationManager.Apply(TitleControl, Hero.TitleKey);
        HeroIconControl.sprite = Hero.IconHalf;
        HeroBgControl.sprite = Hero.Background;
        // 红点
        if (AllowAcquireBing)
        {
            RedDot.gameObject.SetActive(true);
            // Init builds the dot's quest set and counts it; a hidden dot skips this.
            RedDot.Init();
        }
        else
        {
            RedDot.gameObject.SetActive(false);
        }
    }
}
