/*
 * Offers unowned item perks that can be gained in exchange for their prerequisite perks.
 * BeforeCleanPreviousCards builds a fresh deck of eligible items, carries over which perks were
 * released in the previous deck, puts merge results on top, and stores the new deck. RefreshCards
 * draws up to MaxExchangeCards cards from that deck, or only 1 while the Bad_Nochoice combat event
 * exists, and spawns them. ExecuteExchange removes the chosen perk's prerequisites and then
 * acquires it. _storedDeck starts null, so BeforeCleanPreviousCards has to run before
 * RefreshCards.
 */
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class ExchangePanel : MonoBehaviour
{
    public GameObject CardPrefab;
    public int MaxExchangeCards = 2;
    
    private PanelFsmHelper _panelHelper;
    private RandomSequence<StaticDataPerk> _storedDeck;
    
    private void Awake()
    {
        TryGetComponent(out _panelHelper);
    }

    public void BeforeCleanPreviousCards()
    {
        var exchangePerks = GenerateExchangeDeck();

        if (_storedDeck != null)
        {
            // Perks still shown on the panel are released in the old deck, and every perk released
            // there is then released in the new deck as well.
            var perksOnPanel = ItemPanelHelper.GetPerksOnPanel(_panelHelper).ToHashSet();
            // step 1: hide items on panel from stored deck -> collect system will handle summing if destroyed by ui.
            _storedDeck.MoveToRelease(perk => perksOnPanel.Contains(perk));
            // step 2: sync released perks from stored deck to exchange selection.
            var releasedPerks = _storedDeck.GetReleasedEntries().ToHashSet();
            exchangePerks.MoveToRelease(perk => releasedPerks.Contains(perk));
        }
        
        exchangePerks.MoveToTop(StaticDataPerkUtil.IsMergeResult, true);
        _storedDeck = exchangePerks;
    }

    public void RefreshCards()
    {
        var maxCardSpawn = MaxExchangeCards;

        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Nochoice))
        {
            maxCardSpawn = 1;
        }

        // The card count is the deck size capped at the limit. For example, a deck of 5 with a cap
        // of 2 gives 2 draws, and an empty deck spawns none. Each card keeps a reference to the
        // deck it was drawn from.
        var cardCount = Mathf.Clamp(_storedDeck.Count, 0, maxCardSpawn);
        for (var i = 0; i < cardCount; i++)
        {
            var performanceAttribute = _storedDeck.Draw();
            var card = _panelHelper.SpawnCard(CardPrefab).GetComponent<PerkCard>();
            card.Perk = performanceAttribute;
            card.Deck = _storedDeck;
        }
    }

    public static RandomSequence<StaticDataPerk> GenerateExchangeDeck()
    {
        // A perk is eligible if it is an item, not owned, has a non-null list of at least one
        // prerequisite key, is not progress-locked, and CanAcquire accepts it.
        return new RandomSequence<StaticDataPerk>(
            DataStorePerk.GetPerksByType(PerkType.Item)
                .Where(perk => !PerkSystem.Instance.HasPerk(perk))
                .Where(perk => perk.PrerequisiteKeys is { Length: >= 1 })
                .Where(perk => !ProgressSystem.Instance.IsLocked(perk.PerkKey))
                .Where(perk => PerkSystem.Instance.CanAcquire(perk)));
    }

    public void ExecuteExchange()
    {
        var perk = _panelHelper.CurrentCard.GetComponent<PerkCard>().Perk;
        // Every prerequisite perk is removed before the new perk is acquired, and OnExchangeItem
        // fires after both steps.
        foreach (var involvedKey in perk.PrerequisiteKeys)
        {
            var involvedPerk = DataStorePerk.GetPerk(involvedKey);
            PerkSystem.Instance.RemovePerk(involvedPerk);
        }
        PerkSystem.Instance.AcquirePerk(perk);

        EventChannelBus.Instance.EventChannelLib.OnExchangeItem.Trigger();
    }
}
