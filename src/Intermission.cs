/*
 * Wraps IntermissionEffect in coroutines. FadeIn shows the effect and tweens Progress01 from 0 to
 * 1 over one second; FadeOut tweens it back to 0 and then hides it. Each coroutine waits that
 * second, so callers can yield on the transition.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Intermission : MonoBehaviour
{
    public Transform HuangLaoBingTrans;

    public IntermissionEffect TransitionEffect;

    public IEnumerator FadeIn()
    {
        TransitionEffect.Show(true);
        DG.Tweening.DOVirtual.Float(0, 1, 1f, f => { TransitionEffect.Progress01 = f; })
            .SetEase(DG.Tweening.Ease.Linear);
        yield return new WaitForSeconds(1f);
    }

    public IEnumerator FadeOut()
    {
        DG.Tweening.DOVirtual.Float(1, 0, 1f, f => { TransitionEffect.Progress01 = f; })
            .SetEase(DG.Tweening.Ease.Linear);
        yield return new WaitForSeconds(1f);
        // Hidden only after the wait, once the tween has reached 0.
        TransitionEffect.Show(false);
    }

    public void FadeInImmediately()
    {
        TransitionEffect.Show(true);
        TransitionEffect.Progress01 = 1; // 立马全黑
    }
}
