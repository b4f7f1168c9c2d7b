/*
 * Init hands the panel helper's click, reroll, beg and bargain ceremonies to the matching four
 * Choice objects on this card.
 */
using UnityEngine;

public class CardCeremonyHelper : MonoBehaviour
{
    public Choice ClickChoice;
    public Choice RerollChoice;
    public Choice BegChoice;
    public Choice BargainChoice;
    public void Init(PanelCeremonyHelper panelHelper)
    {
        ClickChoice.Ceremony = panelHelper.CardClickCeremony;
        RerollChoice.Ceremony = panelHelper.RerollCeremony;
        BegChoice.Ceremony = panelHelper.BegCeremony;
        BargainChoice.Ceremony = panelHelper.BargainCeremony;
    }
}
