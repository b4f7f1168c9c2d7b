/*
 * A full-screen black overlay exposed as a static instance that fades a CanvasGroup in or out.
 * Awake starts it hidden and transparent. ShowPureBlack runs a coroutine that activates the root
 * before fading in, and deactivates it only after fading out or snapping to transparent.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using ALRARO;
using static ALRARO.WbtTree;

public class PureBlackPanel : MonoBehaviour
{
    public GameObject RootGo;
    public CanvasGroup CanvasGroup;

    public static PureBlackPanel Instance => _instance;
    private static PureBlackPanel _instance;

    private void Awake()
    {
        CanvasGroup.alpha = 0;
        RootGo.SetActive(false);
        // The most recently awakened panel becomes the shared instance.
        _instance = this;
    }

    private void OnDestroy()
    {
    }

    public void ShowPureBlack(bool show, bool immediately)
    {
        // Each call starts its own coroutine; earlier ones keep running alongside it.
        StartCoroutine(ShowPureBlack_Co(show, immediately));
    }

    private IEnumerator ShowPureBlack_Co(bool show, bool immediately)
    {
        if (show)
        {
            RootGo.SetActive(true);
            if (immediately)
            {
                CanvasGroup.alpha = 1;
            }
            else
            {
                // The fade lasts 0.5 s on the pause time scale, but the coroutine waits 1 s, so it
                // ends half a second after the screen is fully black.
                WbtDOTween.Float(ScaleType.Pause, 0, 1, 0.5f, value => { CanvasGroup.alpha = value; });
                yield return WbtTree.WaitForSeconds(1, ScaleType.Pause);
            }
        }
        else
        {
            if (immediately)
            {
                CanvasGroup.alpha = 0;
            }
            else
            {
                WbtDOTween.Float(ScaleType.Pause, 1, 0, 0.5f, value => { CanvasGroup.alpha = value; });
                // The root is deactivated only after this wait, which lets the 0.5 s fade finish
                // first.
                yield return WbtTree.WaitForSeconds(1, ScaleType.Pause);
            }

            RootGo.SetActive(false);
        }
    }
}
