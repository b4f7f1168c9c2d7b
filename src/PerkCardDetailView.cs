/*
 * Wiki detail card for the perk chosen in a grid. Init copies the perk from a WikiPerkGridItem on
 * the given object, ClearCard unsets it, and both then call Refresh. Refresh shows the card root
 * only when a perk is set. It fills in the title with its prefix icon, trivia, icon, description,
 * corner mark and background. Trivia text is cleared whenever it is not shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using ALRARO.VeldaRia;
using ALRARO;

public class PerkCardDetailView : MonoBehaviour
{
    public StaticDataPerk Perk;
    public Sprite ItemCardBackground;
    public Sprite TreeCardBackground;

    [Header("Components")] public GameObject CardRoot;
    public TextMeshProUGUI TitleControl;
    public TextMeshProUGUI LevelTextControl;
    public TextMeshProUGUI TriviaControl;
    public Image IconControl;
    public TextMeshProUGUI DescControl;
    public Image BgControl;

    public void Init(GameObject entry)
    {
        WikiPerkGridItem item = entry.GetComponent<WikiPerkGridItem>();
        Perk = item.Perk;
        Refresh();
    }

    public void ClearCard()
    {
        // Default for this reference type is null, so Refresh takes the hidden branch.
        Perk = default;
        Refresh();
    }

    public void Refresh()
    {
        if (Perk)
        {
            CardRoot.SetActive(true);
            LocalizationManager.Apply(TitleControl, Perk.TitleKey);

            if (Perk.ShowTriviaInWiki)
            {
                LocalizationManager.Apply(TriviaControl, Perk.TriviaKey);
            }
            else
            {
                // Cleared so trivia from the previously viewed perk does not stay on screen.
                TriviaControl.text = null;
            }

            TitleControl.text = DataStorePerk.GetPrefixIconToItemTitle(Perk, false) + TitleControl.text;
            IconControl.sprite = Perk.Icon;
            if (StaticDataPerkUtil.IsUlt(Perk))
            {
                string actionName = HyInputManager.Instance.GetActionName(HyInputManager.Instance.UltInputAction);
                // Same rule as the shop card: ult descriptions take the bound ult input's name as
                // an argument.
                LocalizationManager.Apply(DescControl, Perk.DescKey, actionName);
            }
            else
            {
                LocalizationManager.Apply(DescControl, Perk.DescKey);
            }

            LevelTextControl.text = Perk.CornerMarkText;
            LevelTextControl.color = Perk.CornerMarkColor;

            if (Perk.BelongsToHero)
            {
                // Hero background wins over the type backgrounds; a perk with no hero that is
                // neither Item nor Tree keeps the previous sprite.
                BgControl.sprite = Perk.BelongsToHero.Background;
            }
            else if (Perk.Type == PerkType.Item)
            {
                BgControl.sprite = ItemCardBackground;
            }
            else if (Perk.Type == PerkType.Tree)
            {
                BgControl.sprite = TreeCardBackground;
            }
        }
        else
        {
            CardRoot.SetActive(false);
            // Trivia is cleared here too, even though the root holding the card is hidden.
            TriviaControl.text = null;
        }
    }
}
