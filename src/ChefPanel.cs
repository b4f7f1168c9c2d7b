/*
 * Runs a single chef card that a click turns into the next paid session from the chef component's
 * list, then plays a short chew ceremony. The ceremony pauses the moment clock and blocks further
 * clicks until it ends. Awake caches the chef component and subscribes to clicks, and
 * RefreshContent resets the card and its eat counter back to the first session. The
 * _isHoldingCeremony flag is shared between the click handler and the coroutine, so a click that
 * arrives during the ceremony is ignored.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using Random = UnityEngine.Random;

public class ChefPanel : MonoBehaviour, IHyPanel
{
    public CardComponentBase ChefCard;
    private CardComponentChef _cardComponentChef;
    /// <summary>
    /// Set for the length of HoldCeremony_Co; OnClick returns early while it is true.
    /// </summary>
    private bool _isHoldingCeremony;

    private void Awake()
    {
        ChefCard.TryGetComponent(out _cardComponentChef);
        ChefCard.OnClicked += OnClick;
    }


    public void RefreshContent()
    {
        ChefCard.SetDefault();
        _cardComponentChef.EatCount = 0;
        _cardComponentChef.Refresh();
    }

    public void BeforeShowPanel()
    {
    }

    private void OnClick(CardComponentBase card)
    {
        if (_isHoldingCeremony) return;
        // Eating is refused when the health ratio equals 1 within float epsilon, meaning health is
        // already full.
        if (Math.Abs(BattleLogic.Instance.HuangLaoBing.AcHp.HpRatio01 - 1 ) < Mathf.Epsilon)
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_fullhealth");
            return;
        }


        // EatCount indexes Sessions, and once it reaches Sessions.Length every click does nothing.
        // E.g. with 3 sessions, the third purchase moves EatCount from 2 to 3 and sets finish
        // true.
        if (_cardComponentChef.EatCount < _cardComponentChef.Sessions.Length)
        {
            var session = _cardComponentChef.Sessions[_cardComponentChef.EatCount];

            if (HuangBiSystem.Instance.Coin >= session.Price)
            {
                _cardComponentChef.Execute();
                _cardComponentChef.EatCount++;
                _cardComponentChef.Refresh();
                var finish = _cardComponentChef.EatCount == _cardComponentChef.Sessions.Length;

                StartCoroutine(HoldCeremony_Co(card, finish));
            }
            else
            {
                BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_poor_hb");
            }
        }
    }

    private IEnumerator HoldCeremony_Co(CardComponentBase selectedCard, bool finish)
    {
        BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_eat");
        _isHoldingCeremony = true;
        MomentController.Instance.CeremonyPauseStart();

        var chewComplete = false;
        selectedCard.SetChew(() =>
        {
            if (finish)
            {
                selectedCard.SetComplete(false);
                _cardComponentChef.PriceLabel.HidePrice();
            }
            else
            {
                selectedCard.SetDefault();
            }

            chewComplete = true;
        });

        // The wait ends when the chew callback fires or after one second of Time.time, so the
        // pause is released even if the callback never runs.
        var hackStartTime = Time.time;
        yield return new WaitUntil(() => chewComplete || Time.time - hackStartTime > 1f);

        // 消费饭餐后允许操作
        yield return WbtTree.WaitForSeconds(.1f, WbtTree.ScaleType.Moment);
        // The pause end and the flag reset run together, so the next click is accepted only after
        // time resumes.
        MomentController.Instance.CeremonyPauseEnd();
        _isHoldingCeremony = false;
    }
}
