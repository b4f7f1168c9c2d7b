/*
 * Shows the combo counter, a progress bar, and a temporary bonus banner, all driven by events from
 * the combo system singleton. OnComboChanged snaps the counter visible and pops its scale, while
 * OnComboOver fades it out. Update copies the system's progress into the bar only while the system
 * reports its count state. OnBing slides and fades the banner in, holds it for 3, then slides and
 * fades it back out.
 */
using EvroVel.Tool;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;
using ALRARO.HuangLaoLve3;

public class UiComboWidget : MonoBehaviour
{
    public TextMeshProUGUI CountText;
    public Image BarFill;
    public CanvasGroup CountCanvasGroup;

    public CanvasGroup OverCanvasGroup;
    public TextMeshProUGUI OverText;
    
    private Sequence _seq;

    private void Awake()
    {
        // Handlers are attached in Awake and detached in OnDestroy, and both panels start hidden
        // until the first event.
        ComboSystem.Instance.OnComboChanged += OnComboChanged;
        ComboSystem.Instance.OnComboOver += OnComboOver;
        ComboSystem.Instance.OnBing += OnBing;
        CountCanvasGroup.alpha = 0;
        OverCanvasGroup.alpha = 0;
    }

    private void OnDestroy()
    {
        ComboSystem.Instance.OnComboChanged -= OnComboChanged;
        ComboSystem.Instance.OnComboOver -= OnComboOver;
        ComboSystem.Instance.OnBing -= OnBing;
    }

    private void Update()
    {
        if (ComboSystem.Instance.IsCountState())
        {
            BarFill.fillAmount = ComboSystem.Instance.Progress01;
        }
    }

    private void OnComboChanged()
    {
        LocalizationManager.Apply(CountText, "ui_combo_text", ComboSystem.Instance.CurrentCombo);
        // Killing any running scale tween lets repeated combos restart the pop from 1.3 down to 1
        // over 0.5.
        DOTween.Kill(CountText.transform);
        CountText.transform.localScale = Vector3.one * 1.3f;
        WbtDOTween.DOScale(WbtTree.ScaleType.General, CountText.transform, Vector3.one, 0.5f);
        // Killing a pending fade-out before setting alpha to 1 keeps the counter visible when a
        // combo arrives during the fade.
        DOTween.Kill(CountCanvasGroup);
        CountCanvasGroup.alpha = 1f;
    }

    private void OnComboOver()
    {
        DOTween.Kill(CountCanvasGroup);
        WbtDOTween.DOFade(WbtTree.ScaleType.General, CountCanvasGroup, 0, 0.5f);
    }

    private void OnBing(int count)
    {
        // A count of zero leaves the banner untouched.
        if (count == 0)
        {
            return;
        }
        
        LocalizationManager.Apply(OverText, "ui_combo_bing", count);
        var rt = (RectTransform)OverCanvasGroup.transform;
        // The tweens started inside the sequence callbacks are not part of the sequence, so they
        // are killed here by target along with the sequence itself. A new call then restarts from
        // the hidden position at x -50.
        DOTween.Kill(rt);
        DOTween.Kill(OverCanvasGroup);
        DOTween.Kill(_seq);
        
        rt.anchoredPosition = new Vector2(-50, -160);
        _seq = DOTween.Sequence();
        // The sequence runs the entry callback (0.3 slide and fade in), then a hold of 3, then the
        // exit callback (0.3 slide back and fade out).
        _seq.AppendCallback(() =>
        {
            WbtDOTween.DOAnchorPos(WbtTree.ScaleType.General, rt, new Vector2(0, -160), 0.3f, false);
            WbtDOTween.DOFade(WbtTree.ScaleType.General, OverCanvasGroup, 1, 0.3f);
        });
        _seq.AppendInterval(3);
        _seq.AppendCallback(() =>
        {
            WbtDOTween.DOAnchorPos(WbtTree.ScaleType.General, rt, new Vector2(-50, -160), 0.3f, false);
            WbtDOTween.DOFade(WbtTree.ScaleType.General, OverCanvasGroup, 0, 0.3f);
        });
    }
}
