/*
 * Plays a full-screen completion banner. Show switches the root on and starts a coroutine that
 * plays a sound, fades the background and title in, holds them, fades them out, hides the root and
 * then calls the caller's callback. The _showing flag blocks overlapping runs, and Awake publishes
 * the panel through the static Instance.
 */
using System;
using System.Collections;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class SekiroPanel : MonoBehaviour
{
    public float DurationBgGroupIn = 0.6f;
    public float DurationTitleTextGroupIn = 0.4f;
    public float MinDurationStay = 0.6f;
    public float MaxDurationStay = 1.2f;
    public float DurationTextOut = 0.5f;
    public float DurationBgOut = 0.7f;
    public GameObject RootGo;
    public CanvasGroup BgGroup;
    public CanvasGroup TitleTextGroup;

    public static SekiroPanel Instance => _instance;

    private bool _showing;
    private static SekiroPanel _instance;

    /// <summary>
    /// Both groups start transparent and the root hidden, so the first Show always fades in from
    /// nothing.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        BgGroup.alpha = 0;
        TitleTextGroup.alpha = 0;
        RootGo.SetActive(false);
    }

    public void Show(Action onComplete)
    {
        // A call made while a run is in progress is rejected, and its callback is never invoked.
        if (_showing)
        {
            Debug.LogError($"当前状态 _showing 为 true，不能再次 show。");
            return;
        }

        RootGo.SetActive(true);
        StartCoroutine(Show_Co(onComplete));
    }

    private IEnumerator Show_Co(Action onComplete)
    {
        // StartCoroutine runs this first step before Show returns, so an immediate second Show is
        // already blocked.
        _showing = true;
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_MISSION_COMPLETE_0, gameObject);

        WbtDOTween.CanvasGroupFadeIn(WbtTree.ScaleType.Moment, DurationBgGroupIn, BgGroup);
        WbtDOTween.CanvasGroupFadeIn(WbtTree.ScaleType.Moment, DurationTitleTextGroupIn, TitleTextGroup);

        var maxDuration = Mathf.Max(DurationBgGroupIn, DurationTitleTextGroupIn);
        
        // a - 等待动画完成
        yield return WbtTree.WaitForSeconds(maxDuration, WbtTree.ScaleType.Moment);
        
        // b - 等待一个最小时间
        yield return WbtTree.WaitForSeconds(MinDurationStay, WbtTree.ScaleType.Moment);
        
        // c - 等待按键说跳过，最大时间
        var extraDuration = MaxDurationStay - MinDurationStay;
        {
            // With defaults the skippable window is 1.2 - 0.6 = 0.6 s. The key is polled each
            // frame before the timer grows, so a window of zero or less still waits one frame.
            var timer = 0f;

            while (true)
            {
                yield return null;
                
                if (HyInputManager.GetJumpKey(GetKeyTypeEnum.Down))
                {
                    break;
                }
                
                timer += WbtTree.GeneralDeltaTime;
                if (timer >= extraDuration)
                {
                    break;
                }
            }
        }

        WbtDOTween.CanvasGroupFadeOut(WbtTree.ScaleType.Moment, DurationTextOut, TitleTextGroup);
        WbtDOTween.CanvasGroupFadeOut(WbtTree.ScaleType.Moment, DurationBgOut, BgGroup);
        
        maxDuration = Mathf.Max(DurationTextOut, DurationBgOut);
        
        yield return WbtTree.WaitForSeconds(maxDuration, WbtTree.ScaleType.Moment);
        
        RootGo.SetActive(false);
        _showing = false;
        
        // The callback is invoked without a null check, so callers must pass an action. The
        // default total without a skip is 0.6 + 0.6 + 0.6 + 0.7 = 2.5 s.
        onComplete();
    }
}
