/*
 * Spawns one perk card per confirmed tavern perk and pairs each card with a shuffled deck built
 * from that perk. When the no-choice combat event is active, at most one card is spawned.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// 酒馆面板的构建与逻辑入口
/// </summary>
public class TavernPanel : MonoBehaviour
{
    /// <summary>
    /// Looked up from the helper's current card on every read, not cached.
    /// </summary>
    public StaticDataPerk CurrentPerk => _panelHelper.CurrentCard.GetComponent<PerkCard>().Perk;
    public GameObject CardPrefab;
    private PanelFsmHelper _panelHelper;

    private void Awake()
    {
        TryGetComponent(out _panelHelper);
    }

    public void RefreshCards()
    {
        List<StaticDataPerk> tavernList = TavernSystem.Instance.GetConfirmedPerks();
        int numTavernCard = tavernList.Count;
        // 该战斗事件存在时，每次刷新卡牌为1张
        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Nochoice, true))
        {
            // While combat event 42 is active, at most the first confirmed perk is offered, whatever
            // the list length.
            numTavernCard = Mathf.Min(1, tavernList.Count);
        }
        // An empty confirmed list spawns no cards, with or without the combat event.
        for (int i = 0; i < numTavernCard; i++)
        {
            StaticDataPerk perk = tavernList[i];
            // 根据词条生成乱序牌组
            RandomSequence<StaticDataPerk> deck = TavernSystem.GenerateDeck(perk);
            // Perk and Deck are set only after the card has been spawned through the panel helper.
            PerkCard instance = _panelHelper.SpawnCard(CardPrefab).GetComponent<PerkCard>();
            instance.Perk = perk;
            instance.Deck = deck;
        }
    }
}
