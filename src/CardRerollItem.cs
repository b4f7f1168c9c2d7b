/*
 * Rerolls a perk card in a purchase panel. It checks the card's perk deck and the
 * LongBarUnsatisfactory buff, removes the buff and runs the ceremony. The replacement comes from
 * the panel's PickNextPerk instead of a deck draw.
 */
using System;
using UnityEngine;

[HideMonoScript]
public class CardRerollItem : MonoBehaviour
{
    public event Action OnExecute;

    private PerkCard _perkCard;
    private CardFsmHelper _cardHelper;
    private CeremonyClickCardTool _ceremony;

    private PurchaseItemPanel _itemPanel;

    private void Awake()
    {
        _ceremony = GetComponentInParent<CeremonyClickCardTool>();
        _cardHelper = GetComponentInParent<CardFsmHelper>();
        _perkCard = _cardHelper.GetComponent<PerkCard>();
        // PurchaseItemPanel is found in the parents, so the card must sit under one for Execute to
        // pick a new perk.
        _itemPanel = GetComponentInParent<PurchaseItemPanel>();
    }

    public void HandleClick()
    {
        if (_perkCard.Deck.Count == 0)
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
        // The deck only gets the old perk back; the new one is chosen by the panel with
        // SelectType.Any.
        _perkCard.Perk = _itemPanel.PickNextPerk(PurchaseItemPanel.SelectType.Any);
        _perkCard.Refresh();

        OnExecute?.Invoke();
    }
}
