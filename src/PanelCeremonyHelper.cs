/*
 * Holds the four Ceremony references used by a panel and passes itself to a card's
 * CardCeremonyHelper, which reaches them through this helper.
 */
using UnityEngine;

public class PanelCeremonyHelper : MonoBehaviour
{
    public Ceremony CardClickCeremony;
    public Ceremony RerollCeremony;
    public Ceremony BegCeremony;
    public Ceremony BargainCeremony;

    public void InitCardCeremony(GameObject card)
    {
        card.GetComponent<CardCeremonyHelper>()
            .Init(this);
    }
}
