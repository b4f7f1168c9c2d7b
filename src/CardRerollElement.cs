/*
 * Rerolls an element card when clicked. The element deck must be non-empty and the model must hold
 * the LongBarUnsatisfactory buff. Barks name the failed check, the buff is then removed, and the
 * ceremony's callback swaps the element.
 */
using System;
using UnityEngine;
using ALRARO.VeldaRia;

[HideMonoScript]
public class CardRerollElement : MonoBehaviour
{
    public event Action OnExecute;

    private ElementCard _elementCard;
    private CardFsmHelper _cardHelper;
    private CeremonyClickCardTool _ceremony;

    private void Awake()
    {
        _ceremony = GetComponentInParent<CeremonyClickCardTool>();
        _cardHelper = GetComponentInParent<CardFsmHelper>();
        _elementCard = _cardHelper.GetComponent<ElementCard>();
    }

    public void HandleClick()
    {
        // The deck is checked before the buff, so an empty deck barks no-choice even when no
        // reroll buff is present.
        if (_elementCard.Deck.Count == 0)
        {
            BarkSystem.Instance.Bark("huanglaobing", "friend_reroll_nochoice");
            return;
        }

        BattleLogic battleLogic = BattleLogic.Instance;
        HuangLaoBing model = battleLogic.HuangLaoBing;

        if (!model.AcBuff.HasBuff(StaticDataPkBuff.LongBarUnsatisfactory))
        {
            BarkSystem.Instance.Bark("huanglaobing", "friend_reroll_notimes");
            return;
        }

        model.AcBuff.RemoveBuff(StaticDataPkBuff.LongBarUnsatisfactory, false);

        _ceremony.Execute(_cardHelper.transform, Execute);
    }

    private void Execute()
    {
        // The current element is passed to Discard before Draw, and the drawn element replaces it
        // before Refresh.
        _elementCard.Deck.Discard(_elementCard.Element);
        StaticDataElement element = _elementCard.Deck.Draw();
        _elementCard.Element = element;
        _elementCard.Refresh();

        OnExecute?.Invoke();
    }
}
