/*
 * Plays the lock ceremony: under a moment pause, a mask pulses twice over the clicked lock and
 * then bursts and fades. The commit runs at the start of the burst, and the pause ends 0.5 s
 * later. Unlike the tool ceremony, panel input is left alone and no card shakes.
 */
using System.Collections;
using ALRARO;
using DG.Tweening;
using UnityEngine;

public class CeremonyClickLock : Ceremony
{
    public CanvasGroup PanelMaskCanvasGroup;

    protected override IEnumerator HoldCeremony_Co(Transform ceremonyTransform, System.Action onCommit)
    {
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_TOOLBARDOING);

        // Clears tweens from a previous run so the resets below stick.
        PanelMaskCanvasGroup.transform.DOKill();
        PanelMaskCanvasGroup.DOKill();

        MomentController.Instance.CeremonyPauseStart();
        PanelMaskCanvasGroup.gameObject.SetActive(true);
        PanelMaskCanvasGroup.transform.localScale = Vector3.one;
        PanelMaskCanvasGroup.transform.position = ceremonyTransform.position;
        PanelMaskCanvasGroup.alpha = 1f;

        var oneTweenDuration = 0.25f;

        // Two 0.25 s pulses from 1.1 down to 0.8 give 0.5 s before the burst.
        for (var i = 0; i < 2; i++)
        {
            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_TOOLBARDOING);
            PanelMaskCanvasGroup.transform.localScale = Vector3.one * 1.1f;
            var tweener =
                WbtDOTween.DOScale(WbtTree.ScaleType.Moment, PanelMaskCanvasGroup.transform, Vector3.one * 0.8f,
                        oneTweenDuration)
                    .SetEase(Ease.OutCubic);
            yield return tweener.WaitForCompletion();
        }

        PanelMaskCanvasGroup.transform.localScale = Vector3.one * 1.5f;
        WbtDOTween.DOFade(WbtTree.ScaleType.Moment, PanelMaskCanvasGroup, 0f, 0.5f);
        WbtDOTween.DOScale(WbtTree.ScaleType.Moment, PanelMaskCanvasGroup.transform, Vector3.one * 2.5f, 0.5f)
            .SetEase(Ease.OutCubic);

        // Called while the 0.5 s burst is still running, before the pause ends.
        onCommit();

        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_TOOLBARDONE);
        yield return WbtTree.WaitForSeconds(0.5f, WbtTree.ScaleType.Moment);
        MomentController.Instance.CeremonyPauseEnd();
        PanelMaskCanvasGroup.gameObject.SetActive(false);
    }
}
