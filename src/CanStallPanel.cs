/*
 * Offers a stall of can perks. RefreshCards builds a deck of unlocked can perks and spawns up to
 * MaxCards cards, or one when the no-choice combat event is active, each holding the shared deck.
 * HandleChooseCard grants the current card's perk and spends a choice, and IsEmpty reports when
 * the choices run out.
 */
using System.Linq;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class CanStallPanel : MonoBehaviour
{
    public GameObject CardPrefab;
    public int MaxCards = 3;
    
    PanelFsmHelper _panelHelper;
    int _availableCount;

    private void Awake()
    {
        TryGetComponent(out _panelHelper);
    }
    
    public void RefreshCards()
    {
        RandomSequence<StaticDataPerk> deck = GenerateCanStallDeck();
        _availableCount = MaxCards;
        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Nochoice, true))
        {
            _availableCount = 1;
        }
        
        // Remaining choices come from _availableCount, not from cards spawned: a 2-perk deck with
        // MaxCards 3 spawns two cards yet allows three choices.
        int count = Mathf.Clamp(deck.Count, 0, _availableCount);
        for (int i = 0; i < count; i++)
        {
            StaticDataPerk perk = deck.Draw();
            PerkCard perkCard = _panelHelper.SpawnCard(CardPrefab).GetComponent<PerkCard>();
            perkCard.Perk = perk;
            perkCard.Deck = deck;
        }
    }
    
    public static RandomSequence<StaticDataPerk> GenerateCanStallDeck()
    {
        return new RandomSequence<StaticDataPerk>(DataStorePerk.GetPerksByType(PerkType.Can).Where(perk => !ProgressSystem.Instance.IsLocked(perk.PerkKey)));
    }

    public void HandleChooseCard()
    {
       PerkCard perkCard = _panelHelper.CurrentCard.GetComponent<PerkCard>();
       PerkSystem.Instance.AcquirePerk(perkCard.Perk);
       _availableCount--;
    }

    public bool IsEmpty() => _availableCount <= 0;
}
