/*
 * Plays the tool-use ceremony on a card. It pauses moments, blocks panel input and pulses a mask
 * over the card twice. Then it bursts the mask, commits and shakes the card. After 0.5 s it lifts
 * the pause, hides the mask and restores input.
 */
using System.Collections;
using ALRARO;
using DG.Tweening;
using UnityEngine;

public class CeremonyClickCardTool : Ceremony
{
    public CanvasGroup PanelCanvasGroup;
    public CanvasGroup MaskCanvasGroup;

    protected override IEnumerator HoldCeremony_Co(Transform ceremonyTransform, System.Action onCommit)
    {
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_TOOLBARDOING);

        // Kills tweens left from an earlier run so they can't overwrite the reset scale, position
        // and alpha below.
        MaskCanvasGroup.transform.DOKill();
        MaskCanvasGroup.DOKill();

        MomentController.Instance.CeremonyPauseStart();
        PanelCanvasGroup.interactable = false;
        MaskCanvasGroup.gameObject.SetActive(true);
        MaskCanvasGroup.transform.localScale = Vector3.one;
        MaskCanvasGroup.transform.position = ceremonyTransform.position;
        MaskCanvasGroup.alpha = 1f;

        var oneTweenDuration = 0.25f;

        // Two pulses, each snapping to 1.1 and easing to 0.8 over 0.25 s, so commit comes 0.5 s
        // after the start.
        for (var i = 0; i < 2; i++)
        {
            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_TOOLBARDOING);
            MaskCanvasGroup.transform.localScale = Vector3.one * 1.1f;
            var tweener =
                WbtDOTween.DOScale(WbtTree.ScaleType.Moment, MaskCanvasGroup.transform, Vector3.one * 0.8f, oneTweenDuration)
                    .SetEase(Ease.OutCubic);
            yield return tweener.WaitForCompletion();
        }

        MaskCanvasGroup.transform.localScale = Vector3.one * 1.5f;
        WbtDOTween.DOFade(WbtTree.ScaleType.Moment, MaskCanvasGroup, 0f, 0.5f);
        WbtDOTween.DOScale(WbtTree.ScaleType.Moment, MaskCanvasGroup.transform, Vector3.one * 2.5f, 0.5f)
            .SetEase(Ease.OutCubic);

        // Commit runs as the burst begins, not after it; the 0.5 s wait below matches the burst's
        // fade and scale.
        onCommit();

        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_TOOLBARDONE);
        StartCoroutine(ceremonyTransform.GetComponent<CardTweener>().Shake());

        yield return WbtTree.WaitForSeconds(0.5f, WbtTree.ScaleType.Moment);
        MomentController.Instance.CeremonyPauseEnd();
        MaskCanvasGroup.gameObject.SetActive(false);
        PanelCanvasGroup.interactable = true;
    }
}
