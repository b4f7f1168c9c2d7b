/*
 * Rerolls a drug card when clicked, if the model has the LongBarUnsatisfactory buff and more than
 * one possibility remains. It then consumes the buff and runs the click ceremony, which calls
 * Execute to randomize and refresh the card.
 */
using System;
using UnityEngine;
using ALRARO.VeldaRia;

[HideMonoScript]
public class CardRerollDrug : MonoBehaviour
{
    public event Action OnExecute;

    private DrugCard _drugCard;
    private CardFsmHelper _cardHelper;
    private CeremonyClickCardTool _ceremony;

    private void Awake()
    {
        _ceremony = GetComponentInParent<CeremonyClickCardTool>();
        _cardHelper = GetComponentInParent<CardFsmHelper>();
        // DrugCard is fetched from the CardFsmHelper's object found in the parents, so the two
        // must share a GameObject.
        _drugCard = _cardHelper.GetComponent<DrugCard>();
    }

    public void HandleClick()
    {
        BattleLogic battleLogic = BattleLogic.Instance;
        HuangLaoBing model = battleLogic.HuangLaoBing;

        if (!model.AcBuff.HasBuff(StaticDataPkBuff.LongBarUnsatisfactory))
        {
            BarkSystem.Instance.Bark("huanglaobing", "friend_reroll_notimes");
            return;
        }

        if (_drugCard.RuntimeLogic.GetPossibilityCount() <= 1)
        {
            BarkSystem.Instance.Bark("huanglaobing", "friend_reroll_nochoice");
            return;
        }

        // The buff is removed before the ceremony starts, so each successful click spends one buff
        // whether or not the ceremony finishes.
        model.AcBuff.RemoveBuff(StaticDataPkBuff.LongBarUnsatisfactory, false);
        _ceremony.Execute(_cardHelper.transform, Execute);
    }

    private void Execute()
    {
        _drugCard.Randomize();
        _drugCard.Refresh();
        OnExecute?.Invoke();
    }
}
