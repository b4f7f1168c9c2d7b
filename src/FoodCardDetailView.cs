/*
 * Shows the detail card for one food pick. Init takes the Food from a wiki grid entry and
 * ClearCard empties it, and both then call Refresh. Refresh shows the card and fills the localized
 * title, description, optional trivia and icon, or hides the card when Food is null.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class FoodCardDetailView : MonoBehaviour
{
    public StaticDataPick Food;
    
    [Header("Components")]
    public GameObject CardRoot;
    public TextMeshProUGUI TitleControl;
    public Image IconControl;
    public TextMeshProUGUI DescControl;
    public TextMeshProUGUI TriviaControl;

    public void Init(GameObject entry)
    {
        var wikiPickGridItem = entry.GetComponent<WikiPickGridItem>();

        Food = wikiPickGridItem.Food;
        Refresh();
    }

    public void ClearCard()
    {
        Food = null;
        Refresh();
    }

    public void Refresh()
    {
        if (Food)
        {
            CardRoot.SetActive(true);

            LocalizationManager.Apply(TitleControl, Food.TitleKey);
            LocalizationManager.Apply(DescControl, Food.DescKey);

            if (Food.ShowTriviaInWiki)
            {
                LocalizationManager.Apply(TriviaControl, Food.TriviaKey);
            }
            else
            {
                // Clears the trivia, so the previous food's trivia does not stay on screen when
                // this food hides its trivia.
                TriviaControl.text = null;
            }
            
            IconControl.sprite = Food.Icon;
        }
        else
        {
            CardRoot.SetActive(false);
            TriviaControl.text = null;
        }
    }
}
