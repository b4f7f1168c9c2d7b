/*
 * Shows the end-of-run results screen. Show picks a title, stops progress counting, resets the
 * view and starts Show_Co, which fades in the background, runs the score controller's animation,
 * reveals the restart prompt and then calls the caller's callback.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static ALRARO.WbtDOTween;
using static ALRARO.WbtTree;
using ALRARO.VeldaRia;

public class ProgressPanel : MonoBehaviour
{
    [Header("Components")]
    public TextMeshProUGUI Title;
    public GameObject RootGo;
    public ProgressScoreController ScoreController;
    public TextMeshProUGUI SpaceToRestartText;
    public CanvasGroup BgGroup;
    public UnityEvent OnShow;

    public static ProgressPanel Instance { get; private set; }

    public float DurationBgGroupIn = 0.6f;

    private bool _showing;
    private Action _onComplete;

    void Awake()
    {
        Instance = this;
        BgGroup.alpha = 0.0f;
        RootGo.SetActive(false);
    }

    public void Show(bool isClearRun, Action onComplete)
    {
        // Defaults to the lose title; a clear run picks cleared or win, and the combat event check
        // below overrides any of them.
        var titleKey = "progress_type_lose";
        if (isClearRun)
        {
            titleKey = RunManager.Instance.CurrentRun.RunSO.IsGameClearRun ? "progress_type_cleared" : "progress_type_win";
        }

        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.EnemyInjuryValue))
        {
            titleKey = "progress_type_diarrhea";
        }

        LocalizationManager.Apply(Title, titleKey);
        // Counting stops before the repeat-show guard, so a rejected second call still stops it.
        ProgressSystem.Instance.StopCounting();

        if (_showing)
        {
            Debug.LogError("当前状态 _showing 为 true，不能再次 show。");
            return;
        }

        SpaceToRestartText.gameObject.SetActive(false);
        RootGo.SetActive(true);
        _onComplete = onComplete;
        // Refresh runs before the coroutine so that ScoreAnimation works from this run's totals.
        ScoreController.Refresh();
        StartCoroutine(Show_Co());
        OnShow.Invoke();
    }

    private IEnumerator Show_Co()
    {
        _showing = true;
        CanvasGroupFadeIn(ScaleType.Moment, DurationBgGroupIn, BgGroup, CanvasFadeInType.Normal);
        yield return WaitForSeconds(DurationBgGroupIn, ScaleType.Moment);
        yield return ScoreController.ScoreAnimation();
        SpaceToRestartText.gameObject.SetActive(true);
        _onComplete();
    }
}
