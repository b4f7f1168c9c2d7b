/*
 * Offers level-up cards for the elements the player has acquired. RefreshCards builds a fresh
 * random deck, draws from it and spawns one card per drawn element. HandleCardLogic applies the
 * chosen card's level change through ElementSystem.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class ElementPanel : MonoBehaviour
{
    public int MaxCardCount = 3;
    /// <summary>
    /// Passed to every spawned card as its level change.
    /// </summary>
    public int UpgradeLevel = 1;

    public GameObject ElementCardPrefab;

    private PanelFsmHelper _panelHelper;

    private RandomSequence<StaticDataElement> _currentDeck;


    private void Awake()
    {
        TryGetComponent(out _panelHelper);
    }


    public void RefreshCards()
    {
        _currentDeck = GenerateUpgradeDeck();

        var maxCardCount = MaxCardCount;
        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Nochoice, true))
        {
            maxCardCount = 1;
        }

        // Never draws more cards than the deck holds; only one card is drawn when Bad_Nochoice is
        // active.
        int amount = Mathf.Clamp(_currentDeck.Count, 0, maxCardCount);
        // Two acquired elements with MaxCardCount 3 give two cards.
        for (int i = 0; i < amount; i++)
        {
            StaticDataElement element = _currentDeck.Draw();
            SpawnCard(element);
        }
    }


    private void SpawnCard(StaticDataElement element)
    {
        GameObject go = _panelHelper.SpawnCard(ElementCardPrefab);
        ElementCard elementCard = go.GetComponent<ElementCard>();
        elementCard.Element = element;
        elementCard.Deck = _currentDeck;
        elementCard.DeltaLevel = UpgradeLevel;
    }


    public void HandleCardLogic()
    {
        // Applies the card the panel helper holds as current; a card without an ElementCard only
        // logs an error.
        if (_panelHelper.CurrentCard.TryGetComponent(out ElementCard card))
        {
            ElementSystem.Instance.AlterLevel(card.Element, card.DeltaLevel);
            return;
        }

        Debug.LogError("没有合适的卡片");
    }


    /// <summary>
    /// Rebuilt on each refresh, so newly acquired elements are picked up.
    /// </summary>
    public static RandomSequence<StaticDataElement> GenerateUpgradeDeck()
    {
        return new RandomSequence<StaticDataElement>(ElementSystem.Instance.GetAcquiredElements());
    }
}
