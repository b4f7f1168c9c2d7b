/*
 * End-of-game screen. Show reveals it, starts the cleared music with a beat callback, and lets the
 * background fade in after a two-second pause-time delay. Each beat pulses the key art and credits
 * text, and every eighth beat shows the next localized credits line. After the last line, a Space
 * prompt appears; pressing Space hides the panel and runs the completion callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;

public class GameClearedPanel : MonoBehaviour
{
    private static GameClearedPanel _instance;
    
    public CanvasGroup BgGroup;

    public GameObject RootGo;
    public GameObject Page0;
    public GameObject Page1;
    public GameObject SpaceReturnGo;
    public Transform KeyArt;
    public TMPro.TextMeshProUGUI MakeSomeNoiseText;
    [FormerlySerializedAs("Text")] public TMPro.TextMeshProUGUI CreditsText;

    public List<ScrollWrapper> AllScrollWrapper;
    
    public string[] CreditsKeys;
    private int _creditsKeyIndex = 0;

    private bool _waitingSpaceReturn;
    
    private bool _show;

    private int _stressCounter;

    public static GameClearedPanel Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
        BgGroup.alpha = 0f;
        RootGo.SetActive(false);
    }

    private System.Action _onComplete;
    public void Show(System.Action onComplete)
    {
        RootGo.SetActive(true);
        Page0.SetActive(true);
        Page1.SetActive(false);
        SpaceReturnGo.SetActive(false);
        WbtDOTween.DelayedCall(WbtTree.ScaleType.Pause, 2f, () =>
        {
            _show = true;
        });
        // Stress runs only from this beat callback, so without beat notifications the page never
        // switches and the Space prompt never appears.
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_BGM_GAMECLEARED, 256u, BgmBeatCallBack, this);
        _waitingSpaceReturn = false;
        _onComplete = onComplete;
    }

    public void Hide()
    {
        HyAudio.PostEventGlobal(AK.EVENTS.STOP_BGM_ALL);
        _show = false;
    }

    private void Update()
    {
        // Fades at 2 alpha per second of pause delta time, so a full fade takes half a second and
        // follows _show in both directions.
        BgGroup.alpha = Mathf.MoveTowards(BgGroup.alpha, _show ? 1 : 0,WbtTree.PauseDeltaTime * 2f);

        foreach (ScrollWrapper scrollWrapper in AllScrollWrapper)
        {
            MoveLogic(scrollWrapper.RtList, scrollWrapper.Speed, 450f, 450f);
        }

        if (_show && _waitingSpaceReturn && HyInputManager.GetKeyboardWasPressedThisFrame(UnityEngine.InputSystem.Key.Space))
        {
            Hide();
            _onComplete();
        }
    }

    private void Stress()
    {
        Page0.SetActive(false);
        Page1.SetActive(true);
        Anim(KeyArt, new Vector3(1.05f, 0.95f, 1));
        Anim(CreditsText.transform, new Vector3(1.05f, 0.95f, 1));
        // Lines change on beats 0, 8, 16 and so on. Past the last key, the index is clamped, so
        // later changes re-apply the last line and the prompt stays on.
        if (_stressCounter % 8 == 0)
        {
            LocalizationManager.Apply(CreditsText, CreditsKeys[_creditsKeyIndex]);
            ++_creditsKeyIndex;
            if (_creditsKeyIndex > CreditsKeys.Length - 1)
            {
                _creditsKeyIndex = CreditsKeys.Length - 1;
                SpaceReturnGo.SetActive(true);
                _waitingSpaceReturn = true;
            }
        }
        ++_stressCounter;
    }

    private void Anim(Transform t, Vector3 targetScale)
    {
        // Killing earlier tweens stops rapid beats from stacking. Each pulse squashes to
        // (1.05,0.95) in 0.04 s and returns to one over 0.46 s.
        t.DOKill();
        Sequence sequence = DOTween.Sequence();
        sequence.Append(WbtDOTween.DOScale(WbtTree.ScaleType.Pause, t, targetScale, 0.04f));
        sequence.Append(WbtDOTween.DOScale(WbtTree.ScaleType.Pause, t, Vector3.one, 0.46f));
    }

    /// <summary>
    /// Expects items ordered by height, spaced interval apart. When the first rises above maxPosY,
    /// it is placed interval below the last and moved to the list's end, so items cycle endlessly.
    /// </summary>
    private static void MoveLogic(List<RectTransform> rtList, float speed, float maxPosY, float interval)
    {
        foreach (RectTransform rt in rtList)
        {
            Vector2 anchoredPosition = rt.anchoredPosition;
            anchoredPosition.y += speed * WbtTree.PauseDeltaTime;
            rt.anchoredPosition = anchoredPosition;
        }

        if (rtList[0].anchoredPosition.y > maxPosY)
        {
            RectTransform hoverRt = rtList[0];
            Vector2 anchoredPosition = hoverRt.anchoredPosition;
            anchoredPosition.y = rtList[rtList.Count - 1].anchoredPosition.y - interval;
            hoverRt.anchoredPosition = anchoredPosition;
            rtList.RemoveAt(0);
            rtList.Add(hoverRt);
        }
    }

    private void BgmBeatCallBack(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info)
    {
        var ai = (AkMusicSyncCallbackInfo)in_info;
        if (ai.musicSyncType == AkCallbackType.AK_MusicSyncBeat)
        {
            Stress();
        }
    }

    [Serializable]
    public class ScrollWrapper
    {
        public List<RectTransform> RtList;
        public float Speed = 150f;
    }
}
