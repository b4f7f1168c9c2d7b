/*
 * Offers cards drawn from every unlocked pick sold in the friend shop. RefreshCards spawns up to
 * MaxCards cards, or one while the Bad_Nochoice event exists, and each card holds the shared deck.
 * HandleChooseCard runs the selected card and uses up one choice, and IsEmpty reports when none
 * are left.
 */
using System;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

public class MarketStallPanel : MonoBehaviour
{
    public GameObject CardPrefab;
    public int MaxCards = 2;
    private PanelFsmHelper _panelHelper;
    private int _availableCount;

    private void Awake()
    {
        TryGetComponent(out _panelHelper);
    }

    public void RefreshCards()
    {
        var deck = GenerateMarketStallDeck();
        _availableCount = MaxCards;
        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Nochoice, true))
        {
            _availableCount = 1;
        }

        // A smaller deck caps the spawn: a deck of 1 with 2 allowed spawns one card, while the
        // choice count stays 2.
        var cardCount = Mathf.Clamp(deck.Count, 0, _availableCount);
        for (int i = 0; i < cardCount; i++)
        {
            var cardData = deck.Draw();

            // 从桌面唯一的卡来生成卡牌
            var blackBoard = _panelHelper.SpawnCard(CardPrefab).GetComponent<PickCardBlackBoard>();
            blackBoard.Pick = cardData;
            blackBoard.Deck = deck;
        }
    }

    private static RandomSequence<StaticDataPick> GenerateMarketStallDeck()
    {
        var deck = new RandomSequence<StaticDataPick>(DataStorePick.AllPicks
            .Where(pick => !ProgressSystem.Instance.IsLocked(pick.PickKey))
            .Where(pick => pick.SellInFriend));

        return deck;
    }

    public void HandleChooseCard()
    {
        _panelHelper.CurrentCard.GetComponent<PickCard>().Execute();
        _availableCount--;
    }

    public bool IsEmpty()
    {
        return _availableCount <= 0;
    }
}
