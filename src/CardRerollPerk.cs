/*
 * Rerolls a perk card from its own deck. It barks if the deck is null or empty, or if the
 * LongBarUnsatisfactory buff is missing, and otherwise removes the buff and runs the ceremony,
 * whose callback discards, draws and refreshes.
 */
using System;
using UnityEngine;

[HideMonoScript]
public class CardRerollPerk : MonoBehaviour
{
    public event Action OnExecute;

    private PerkCard _perkCard;
    private CardFsmHelper _cardHelper;
    private CeremonyClickCardTool _ceremony;

    private void Awake()
    {
        _ceremony = GetComponentInParent<CeremonyClickCardTool>();
        _cardHelper = GetComponentInParent<CardFsmHelper>();
        _perkCard = _cardHelper.GetComponent<PerkCard>();
    }

    public void HandleClick()
    {
        // This is the only reroll component here that checks the deck for null as well as for zero
        // count.
        if (_perkCard.Deck == null || _perkCard.Deck.Count == 0)
        {
            BarkSystem.Instance.Bark("huanglaobing", "friend_reroll_nochoice");
            return;
        }

        var battleLogic = ALRARO.VeldaRia.BattleLogic.Instance;
        var model = battleLogic.HuangLaoBing;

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
        _perkCard.Deck.Discard(_perkCard.Perk);
        ALRARO.VeldaRia.StaticDataPerk perk = _perkCard.Deck.Draw();
        _perkCard.Perk = perk;
        _perkCard.Refresh();

        OnExecute?.Invoke();
    }
}
