/*
 * Displays one wiki weapon entry: Refresh writes the localized title and the icon from Weapon, and
 * shows and initialises the red dot only when AllowAcquireBing is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class WikiWeaponListItem : MonoBehaviour, IRefreshable
{
    public StaticDataWeapon Weapon;
    public bool AllowAcquireBing;

    [Header("Components")]
    public TextMeshProUGUI TitleControl;
    public Image IconControl;
    public WikiRedDot RedDot;

    /// <summary>
    /// Weapon and the flag must be assigned before this is called.
    /// </summary>
    public void Refresh()
    {
        LocalizationManager.Apply(TitleControl, Weapon.Title);
        IconControl.sprite = Weapon.Icon;
        if (AllowAcquireBing)
        {
            RedDot.gameObject.SetActive(true);
            RedDot.Init();
        }
        else
        {
            RedDot.gameObject.SetActive(false);
        }
    }
}
