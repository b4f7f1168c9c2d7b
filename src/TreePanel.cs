/*
 * Builds the tree perk choice. Cards are drawn from a deck of enabled tree perks that the player
 * lacks and can acquire, spawned through the panel helper, and followed by an ult card when
 * allowed. HandleCardLogic grants the perk on whichever card the helper reports as current.
 */
using System.Linq;
using UnityEngine;
using ALRARO;

public class TreePanel : MonoBehaviour
{
    public GameObject MutualCardPrefab;
    public GameObject UltCardPrefab;
     
    public int MaxMutualCards = 2;

    private PanelFsmHelper _panelHelper;

    private void Awake()
    {
        TryGetComponent(out _panelHelper);
    }

    /// <summary>
    /// Offers up to MaxMutualCards tree perks, or one under Bad_Nochoice, and then maybe the ult
    /// card.
    /// </summary>
    public void RefreshCards()
    {
        RandomSequence<ALRARO.VeldaRia.StaticDataPerk> seq = GenerateMutualDeck();
        int cardCount = MaxMutualCards;
        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Nochoice))
        {
            cardCount = 1;
        }

        // Fewer cards spawn when the deck is short: with 1 perk left and the default maximum of 2,
        // only one card appears.
        int cardToSpawn = Mathf.Clamp(seq.Count, 0, cardCount);
        for (int i = 0; i < cardToSpawn; i++)
        {
            ALRARO.VeldaRia.StaticDataPerk perk = seq.Draw();
            PerkCard card = _panelHelper.SpawnCard(MutualCardPrefab).GetComponent<PerkCard>();
            card.Perk = perk;
            // Every card holds a reference to the same deck, from which the shown perks have
            // already been drawn.
            card.Deck = seq;
        }

        // With Bad_Nochoice and a card spawned, the ult card is left out; with an empty deck it is
        // still offered.
        if (cardToSpawn == 1 && CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Nochoice))
        {
            return;
        }
        
        // The ult card shows the first acquired ult perk. It is offered only while the perk point
        // attribute is below its maximum.
        ALRARO.VeldaRia.StaticDataPerk ultPerk = PerkSystem.Instance.AcquiredPerks.FirstOrDefault(perk => perk.IsUlt());
        ALRARO.VeldaRia.RuntimeAttribute genericPoint = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.PerkPoint);
        var genericPointValue = genericPoint.GetModifiedValue();
        if (ultPerk && genericPointValue < genericPoint.StaticData.MaxValue)
        {
            GameObject cardInstance = _panelHelper.SpawnCard(UltCardPrefab);
            cardInstance.GetComponent<PerkCard>().Perk = ultPerk;
            // The reroll control is hidden on the ult card.
            cardInstance.GetComponentInChildren<CardRerollPerk>().gameObject.SetActive(false);
        }
    }
    
    public void HandleCardLogic()
    {
        if (_panelHelper.CurrentCard.TryGetComponent(out PerkCard card))
        {
            PerkSystem.Instance.AcquirePerk(card.Perk);
        }
        else
        {
            Debug.LogError("没有合适的卡片");
        }
    }
    
    /// <summary>
    /// Static, so the deck can be built without a panel. Each call builds a fresh sequence from the
    /// current perk state.
    /// </summary>
    public static RandomSequence<ALRARO.VeldaRia.StaticDataPerk> GenerateMutualDeck()
    {
        return new(
            from perk in DataStorePerk.AllPerks 
            where perk.Enabled
            where perk.Type == ALRARO.VeldaRia.PerkType.Tree
            where !PerkSystem.Instance.HasPerk(perk) 
            where PerkSystem.Instance.CanAcquire(perk)
            select perk);
    }
}
