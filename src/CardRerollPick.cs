/*
 * Rerolls a pick card whose deck and current pick live on a PickCardBlackBoard in the parents, not
 * on the card. The same deck and buff checks guard the ceremony, and the callback swaps the
 * blackboard's pick and refreshes the PickCard.
 */
using System;
using UnityEngine;

[HideMonoScript]
public class CardRerollPick : MonoBehaviour
{
    public event Action OnExecute;

    private PickCard _pickCard;
    private CardFsmHelper _cardHelper;
    private CeremonyClickCardTool _ceremony;

    private PickCardBlackBoard _blackboard;

    private void Awake()
    {
        _blackboard = GetComponentInParent<PickCardBlackBoard>();
        _ceremony = GetComponentInParent<CeremonyClickCardTool>();
        _cardHelper = GetComponentInParent<CardFsmHelper>();
        _pickCard = _cardHelper.GetComponent<PickCard>();
    }

    public void HandleClick()
    {
        // The empty check reads the blackboard's deck, so the PickCard's own state plays no part
        // in whether a reroll is allowed.
        if (_blackboard.Deck.Count == 0)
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
        _blackboard.Deck.Discard(_blackboard.Pick);
        ALRARO.VeldaRia.StaticDataPick pick = _blackboard.Deck.Draw();
        _blackboard.Pick = pick;
        // Refresh is called after the blackboard's Pick is replaced, so the card can show the new
        // pick.
        _pickCard.Refresh();

        OnExecute?.Invoke();
    }
}
