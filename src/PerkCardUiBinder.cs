/*
 * Fills a perk card's title, description, icon and corner mark from the assigned StaticDataPerk
 * each time Refresh is called.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ALRARO.VeldaRia;

public class PerkCardUiBinder : MonoBehaviour
{
    public StaticDataPerk Perk;
    
    [Header("Components")] 
    public TextMeshProUGUI TitleControl;
    public Image IconControl;
    public TextMeshProUGUI DescControl;

    public TextMeshProUGUI LevelMarkControl;

    public void Refresh()
    {
        LocalizationManager.Apply(TitleControl,Perk.TitleKey);
        LocalizationManager.Apply(DescControl,Perk.DescKey);
        // Without a perk icon, the Image keeps whatever sprite it already shows.
        if (Perk.Icon)
        {
            IconControl.sprite = Perk.Icon;
        }

        // An empty corner text hides the mark, though its text and color are still written.
        LevelMarkControl.gameObject.SetActive(Perk.CornerMarkText != "");
        LevelMarkControl.text = Perk.CornerMarkText;
        LevelMarkControl.color = Perk.CornerMarkColor;
    }
}
