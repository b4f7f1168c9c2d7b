/*
 * Coroutine animation steps for a card that callers yield one after another: cross-fades,
 * squash-and-stretch "chew" moves, a stamp with label and black overlay, purchase-panel bounces,
 * and a collapse that removes a market stall card. Every tween runs on WbtTree.ScaleType.Moment.
 * The one piece of shared state is a temporary clone of BuyPart or MaiCanPart. A GoToCenter method
 * creates it and flies it to the purchase panel, and StampHeavy or ChewNoStamp later bursts and
 * destroys it. So a GoToCenter call followed by one of those two gives the buy-then-stamp effect.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;

/// <summary>
/// 卡片补间动画
/// </summary>
public class CardTweener : MonoBehaviour
{
    public CanvasGroup CardCanvasGroup;
    public CanvasGroup PlaceHolderCanvasGroup;
    public CanvasGroup StampLabel;
    public CanvasGroup PurchaseGroup;
    public GameObject BuyPart;
    public GameObject MaiCanPart;
    public Image Black;

    /// <summary>
    /// Set by BuyPartGoToCenter or MaiCanPartGoToCenter; released by DestroyTempGoCenterPart.
    /// </summary>
    private GameObject _tempGoCenterPart;

    public IEnumerator FadeOut()
    {
        var sequenceCg = DOTween.Sequence();

        // Both fades start together, so the card fades to 0 while the placeholder fades to 1, each
        // over 1 s.
        sequenceCg.Insert(0f, WbtDOTween.DOFade(WbtTree.ScaleType.Moment, CardCanvasGroup, 0f, 1f).SetDelay(0.5f));
        sequenceCg.Insert(0f,
            WbtDOTween.DOFade(WbtTree.ScaleType.Moment, PlaceHolderCanvasGroup, 1f, 1f).SetDelay(0.5f));

        yield return sequenceCg.WaitForCompletion();
    }

    public IEnumerator StampHeavy()
    {
        DestroyTempGoCenterPart();
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_CARD_PURCHASE);
        CameraManager.Instance.PunchFriendUiCeremony(transform.position, false);
        // Heavy stamp values: the label starts at 2x scale and fades in over 0.5 s, and the card's
        // final squash takes 0.034 s.
        yield return Stamp(0.5f, 2f, 0.034f);
    }

    public IEnumerator Charge()
    {
        CameraManager.Instance.SlowlyAddFriendUiCeremony(transform.position);

        // Grows the card to 1.3x over 0.3 s while the camera eases in on it.
        var tweener = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, Vector3.one * 1.3f, 0.3f);
        yield return tweener.WaitForCompletion();
    }

    private IEnumerator ShakeTree()
    {
        CameraManager.Instance.SlowlyAddFriendUiCeremony(transform.position);

        // Shakes the scale with strength 0.2 for 0.3 s.
        var tweener = WbtDOTween.DOShakeScale(WbtTree.ScaleType.Moment, transform, Vector3.one * 0.2f, 0.3f);
        yield return tweener.WaitForCompletion();
    }

    public IEnumerator ChewPrepare()
    {
        CameraManager.Instance.SlowlyAddFriendUiCeremony(transform.position);

        // Squash before a chew: 0.85 wide and 1.2 tall, eased out over 0.3 s.
        Vector2 endValue = new Vector2(0.85f, 1.2f);
        var tweener = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, endValue, 0.3f).SetEase(Ease.OutCubic);
        yield return tweener.WaitForCompletion();
    }

    public IEnumerator ChewPrepareFast()
    {
        CameraManager.Instance.SlowlyAddFriendUiCeremony(transform.position);

        Vector2 endValue = new Vector2(0.85f, 1.2f);
        // Same squash as ChewPrepare at half the duration, 0.15 s.
        var tweener = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, endValue, 0.15f).SetEase(Ease.OutCubic);
        yield return tweener.WaitForCompletion();
    }

    public IEnumerator ChewNoStamp()
    {
        DestroyTempGoCenterPart();
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_CARD_CHEW);
        CameraManager.Instance.PunchFriendUiCeremony(transform.position, true);

        // Flips to wide-and-short, 1.2 by 0.8, in 0.07 s, then settles to 1 in 0.14 s, about 0.21
        // s in all.
        var startValue = new Vector2(1.2f, 0.8f);
        var tweener = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, startValue, 0.07f).SetEase(Ease.OutCubic);
        yield return tweener.WaitForCompletion();

        var endValue = new Vector2(1f, 1f);
        tweener = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, endValue, 0.14f).SetEase(Ease.InCubic);
        yield return tweener.WaitForCompletion();
    }

    public IEnumerator Chew()
    {
        // Lighter stamp than StampHeavy: the label fades over 0.2 s from 1.2x, and the squash
        // takes 0.067 s.
        float stampAnimDuration = 0.2f, stampStartScale = 1.2f, bounceAnimDuration = 0.067f;
        yield return ChewNoStamp();
        yield return Stamp(stampAnimDuration, stampStartScale, bounceAnimDuration);
    }

    public IEnumerator CanPrepare()
    {
        var tweener = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, Vector3.one * 1.2f, 0.15f);
        yield return tweener.WaitForCompletion();
    }

    public IEnumerator CanOver()
    {
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_CARD_STAMP);
        CameraManager.Instance.PunchFriendUiCeremony(transform.position, true);
        // Snaps to 0.9 and starts easing back to 1 over 0.1 s, but returns at once without waiting
        // for that tween.
        transform.localScale = Vector3.one * 0.9f;
        WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, Vector3.one, 0.1f);
        yield break;
    }

    /// <summary>
    /// The card snaps to 1.1 and eases to 1 over 0.15 s without waiting. The label shrinks from
    /// stampStartScale to 1 while fading in, and Black fades to 0.35 alpha. Only the Black fade is
    /// awaited. Next, a stamp sound plays and the card squashes to 0.9 over bounceAnimDuration,
    /// then eases back to 1 in 0.1 s without waiting. With Chew's 0.2 s, the first card ease (0.15
    /// s) ends before the squash begins.
    /// </summary>
    private IEnumerator Stamp(float stampAnimDuration, float stampStartScale, float bounceAnimDuration)
    {
        transform.localScale = Vector3.one * 1.1f;
        WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, Vector3.one, 0.15f);

        StampLabel.gameObject.SetActive(true);
        StampLabel.transform.localScale = Vector3.one * stampStartScale;
        WbtDOTween.DOFade(WbtTree.ScaleType.Moment, StampLabel, 1, stampAnimDuration).SetEase(Ease.InCubic);
        WbtDOTween.DOScale(WbtTree.ScaleType.Moment, StampLabel.transform, Vector3.one, stampAnimDuration)
            .SetEase(Ease.InCubic);

        Black.gameObject.SetActive(true);
        var tweener = WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Black, 0.35f, stampAnimDuration).SetEase(Ease.Linear);
        yield return tweener.WaitForCompletion();

        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_CARD_STAMP);
        tweener = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, Vector3.one * 0.9f, bounceAnimDuration);
        yield return tweener.WaitForCompletion();

        WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, Vector3.one, 0.1f);
    }

    public IEnumerator Shake()
    {
        transform.localScale = Vector3.one * 1.5f;
        var tweener = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, Vector3.one, 0.5f);
        yield return tweener.WaitForCompletion();
    }

    public IEnumerator PurchasePanelFadeIn()
    {
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_TOOLBARDOING);
        // The card and the purchase group both dip and return over 0.2 s. Only the card's sequence
        // is awaited.
        var sequence = RepositionCard((RectTransform)CardCanvasGroup.transform, 0.2f);
        RepositionCard((RectTransform)PurchaseGroup.transform, 0.2f);
        PurchaseGroup.gameObject.SetActive(true);
        PurchaseGroup.alpha = 0f;
        // The alpha starts at 0, and the fade begins after a 0.1 s delay and lasts 0.1 s, so it
        // ends with the 0.2 s bounce.
        WbtDOTween.DOFade(WbtTree.ScaleType.Moment, PurchaseGroup, 1, 0.1f).SetDelay(0.1f);
        yield return sequence.WaitForCompletion();
    }

    public IEnumerator PurchasePanelFadeOut()
    {
        // 最后一层放C位的那种情况，PurchasePanelFadeOut会被先执行，所以这里的PurchaseGroup可能为空
        if (!PurchaseGroup)
        {
            yield break;
        }

        // Forced to 1 so the fade always runs the full 0.12 s from opaque before the group is
        // deactivated.
        PurchaseGroup.alpha = 1f;
        var tweener = WbtDOTween.DOFade(WbtTree.ScaleType.Moment, PurchaseGroup, 0f, 0.12f);
        yield return tweener.WaitForCompletion();
        PurchaseGroup.gameObject.SetActive(false);
    }

    public void BuyPartGoToCenter()
    {
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_TOOLBARDOING);
        _tempGoCenterPart = CreateTempGoCenterPart(BuyPart);
    }

    public void MaiCanPartGoToCenter()
    {
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_TOOLBARDOING);
        _tempGoCenterPart = CreateTempGoCenterPart(MaiCanPart);
    }

    public IEnumerator MarketStallCardDisappear()
    {
        var rect = transform.GetComponent<RectTransform>();
        var sequence = DOTween.Sequence();
        // Steps run one after another: the card fades out over 0.5 s, then the height collapses to
        // 0 over 0.5 s, 1 s in total before deactivation.
        sequence.Append(WbtDOTween.DOFade(WbtTree.ScaleType.Moment, CardCanvasGroup, 0f, 0.5f));

        var height = rect.rect.height;
        var tweenerH = WbtDOTween.Float(WbtTree.ScaleType.Moment, height, 0f, 0.5f,
            value =>
            {
                var r1 = rect.rect;
                r1.height = value;
                // Writes sizeDelta from the rect's current width and the tweened height. Marking
                // the layout for rebuild lets the surrounding layout close the gap on each step.
                rect.sizeDelta = new Vector2(r1.width, r1.height);
                LayoutRebuilder.MarkLayoutForRebuild(rect);
            });
        sequence.Append(tweenerH);

        yield return sequence.WaitForCompletion();
        gameObject.SetActive(false);
    }

    private GameObject CreateTempGoCenterPart(GameObject target)
    {
        // worldPositionStays true keeps the clone at the source part's world position while
        // parenting it to this card. It grows to 2x over 0.33 s and reaches the purchase group's
        // position in 0.2 s.
        var tempGo = Instantiate(target, transform, true);
        WbtDOTween.DOScale(WbtTree.ScaleType.Moment, tempGo.transform, Vector3.one * 2f, 0.33f).SetEase(Ease.Linear);
        WbtDOTween.DOMove(WbtTree.ScaleType.Moment, tempGo.transform, PurchaseGroup.transform.position, 0.2f);
        return tempGo;
    }

    private void DestroyTempGoCenterPart()
    {
        if (!_tempGoCenterPart)
        {
            return;
        }

        // Stops the fly-in tweens so they don't fight the burst. The clone then jumps to 3x at 0.8
        // alpha, grows to 3.5x while fading out over 0.5 s, and is destroyed when the fade
        // completes.
        _tempGoCenterPart.transform.DOKill();
        _tempGoCenterPart.transform.localScale = Vector3.one * 3f;
        var cvsGroup = _tempGoCenterPart.GetComponent<CanvasGroup>();
        cvsGroup.alpha = 0.8f;
        WbtDOTween.DOFade(WbtTree.ScaleType.Moment, cvsGroup, 0f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(_tempGoCenterPart);
        });
        WbtDOTween.DOScale(WbtTree.ScaleType.Moment, _tempGoCenterPart.transform, Vector3.one * 3.5f, 0.5f)
            .SetEase(Ease.OutCubic);
    }

    /// <summary>
    /// Dips the rect 15 units down and back, each leg half the duration; 0.2 gives two 0.1 s moves.
    /// It returns the sequence so callers can await it.
    /// </summary>
    internal static Tween RepositionCard(RectTransform rectTransform, float duration)
    {
        var oldAnchoredPosition = rectTransform.anchoredPosition;
        var sequence = DOTween.Sequence();
        sequence.Append(WbtDOTween.DOAnchorPos(WbtTree.ScaleType.Moment, rectTransform,
            oldAnchoredPosition + Vector2.down * 15, duration / 2f));
        sequence.Append(WbtDOTween.DOAnchorPos(WbtTree.ScaleType.Moment, rectTransform, oldAnchoredPosition,
            duration / 2f));
        return sequence;
    }
}
