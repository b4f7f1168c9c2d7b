/*
 * Plays the game-over stamp sequence. Show picks localized texts, turns on the root and starts
 * Show_Co. Show_Co fades in the background, name and clue groups in turn, and stamps each text
 * with a camera shake, a sound and an expanding copy, then holds and fades everything out. With
 * default durations the fade-out and the onComplete callback start 2.5 s in (0.6 + 0.35 + 0.2 +
 * 0.35 + 1), and the panel hides 0.8 s later.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;

public class LosePanel : MonoBehaviour
{
    public float DurationBgGroupIn = 0.6f;
    public float DurationNameGroup = 0.35f;
    public float DurationZuGroupIn = 0.35f;

    const float DurationStay = 1f;
    const float DurationOut = 0.8f;

    public GameObject RootGo;
    public CanvasGroup BgGroup;

    public CanvasGroup NameGroup;
    public CanvasGroup ZuGroup;

    public Text NameText;
    public Text ZuText;

    private bool _showing;

    private static LosePanel _instance;

    public static LosePanel Instance => _instance;

    private Action _onComplete;

    void Awake()
    {
        _instance = this;

        // All groups start invisible so each fade-in begins from zero.
        BgGroup.alpha = 0f;
        NameGroup.alpha = 0f;
        ZuGroup.alpha = 0f;

        RootGo.SetActive(false);
    }

    void OnDestroy()
    {
    }

    public void Show(bool portalDie, Action onComplete)
    {
        // A call made while the sequence runs is logged and ignored, and its onComplete is never
        // called.
        if (_showing)
        {
            Debug.LogError("当前状态 _showing 为 true，不能再次 show。");
            return;
        }
        LocalizationManager.Apply(NameText, "system_gameover0");
        var clueKey = "system_gameover1";
        if (portalDie)
        {
            // portalDie swaps the clue for one of two portal messages, chosen by whether the
            // current run is a game-clear run.
            clueKey = RunManager.Instance.CurrentRun.RunSO.IsGameClearRun ? "system_portal2" : "system_portal";
        }

        LocalizationManager.Apply(ZuText, clueKey);
        
        RootGo.SetActive(true);

        _onComplete = onComplete;

        this.StartCoroutine(Show_Co(portalDie));
    }

    IEnumerator Show_Co(bool portalDie)
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;

        // Set before the first yield, so it is already true when Show returns.
        _showing = true;

        WbtDOTween.CanvasGroupFadeIn(WbtTree.ScaleType.Moment, DurationBgGroupIn, BgGroup,
            WbtDOTween.CanvasFadeInType.Stamp);

        yield return WbtTree.WaitForSeconds(DurationBgGroupIn, WbtTree.ScaleType.Moment);
        
        WbtDOTween.CanvasGroupFadeIn(WbtTree.ScaleType.Moment, DurationNameGroup, NameGroup,
            WbtDOTween.CanvasFadeInType.Stamp);
        
        yield return WbtTree.WaitForSeconds(DurationNameGroup, WbtTree.ScaleType.Moment);

        var hlbPos = hlb.transform.position;
        CameraManager.Instance.ShakeBig(hlbPos);
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_STAMP_0, gameObject);
        // The copy fades out in the Expand style over the stamped original and is destroyed at the
        // end.
        var nameEffect = Instantiate(NameGroup, NameGroup.transform.parent);
        WbtDOTween.CanvasGroupFadeOut(WbtTree.ScaleType.Moment, 1f,
            nameEffect, WbtDOTween.CanvasFadeOutType.Expand);
        
        yield return WbtTree.WaitForSeconds(0.2f, WbtTree.ScaleType.Moment);

        WbtDOTween.CanvasGroupFadeIn(WbtTree.ScaleType.Moment, DurationZuGroupIn, ZuGroup,
            WbtDOTween.CanvasFadeInType.Stamp);

        yield return WbtTree.WaitForSeconds(DurationZuGroupIn, WbtTree.ScaleType.Moment);
        
        CameraManager.Instance.ShakeBig(hlbPos);
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_STAMP_1, gameObject);
        var zuEffect = Instantiate(ZuGroup, ZuGroup.transform.parent);
        WbtDOTween.CanvasGroupFadeOut(WbtTree.ScaleType.Moment, 1f,
            zuEffect, WbtDOTween.CanvasFadeOutType.Expand);


        yield return WbtTree.WaitForSeconds(DurationStay, WbtTree.ScaleType.Moment);

        WbtDOTween.CanvasGroupFadeOut(WbtTree.ScaleType.Moment, DurationOut, BgGroup,
            WbtDOTween.CanvasFadeOutType.Normal);
        WbtDOTween.CanvasGroupFadeOut(WbtTree.ScaleType.Moment, DurationOut, NameGroup,
            WbtDOTween.CanvasFadeOutType.Normal);
        WbtDOTween.CanvasGroupFadeOut(WbtTree.ScaleType.Moment, DurationOut, ZuGroup,
            WbtDOTween.CanvasFadeOutType.Normal);

        // Runs as the fade-out begins, not after the panel is hidden.
        _onComplete();

        yield return WbtTree.WaitForSeconds(DurationOut, WbtTree.ScaleType.Moment);
        Destroy(nameEffect.gameObject);
        Destroy(zuEffect.gameObject);
        RootGo.SetActive(false);
        
        // Cleared only after the root is hidden, so Show works again from here.
        _showing = false;
    }
}
