/*
 * Shows one money amount in a TextMeshPro text and pops its scale whenever that money changes.
 * Start waits until MoneySystem is ready, refreshes once, then subscribes to OnMoneyChanged;
 * OnDestroy unsubscribes.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;

public class MoneyWidget : MonoBehaviour
{
    public StaticDataMoney Money;
    public bool TextTemplateIsKey = true;
    [FormerlySerializedAs("TextTemplateKey")] public string TextTemplate = "{0}<sprite=0>";

    private TextMeshProUGUI _textControl;

    private void Awake()
    {
        _textControl = GetComponent<TextMeshProUGUI>();
    }

    private IEnumerator Start()
    {
        // Polls once per frame until MoneySystem's InitProgress has run.
        while (!MoneySystem.Instance.IsReady)
        {
            yield return null;
        }
        Refresh();
        MoneySystem.Instance.OnMoneyChanged += HandleMoneyChanged;
    }

    private void OnDestroy()
    {
        MoneySystem.Instance.OnMoneyChanged -= HandleMoneyChanged;
    }

    private void HandleMoneyChanged(StaticDataMoney money, int before, int after)
    {
        if (money != Money)
        {
            return;
        }
        
        Refresh();
        DoAnim();
    }

    private void Refresh()
    {
        int amount = MoneySystem.Instance.GetMoneyAmount(Money.Id);
        // Used as a format string, the default template turns 25 into "25<sprite=0>". When
        // TextTemplateIsKey is set, the template goes to LocalizationManager instead.
        if (TextTemplateIsKey)
        {
            LocalizationManager.Apply(_textControl, TextTemplate, amount);
        }
        else
        {
            _textControl.text = string.Format(TextTemplate, amount);
        }
    }

    private DG.Tweening.Tweener _tween;
    
    private void DoAnim()
    {
        // Kills a running pop so that a quick second change restarts from 1.25 instead of stacking
        // tweens.
        if (_tween != null && _tween.IsActive())
        {
            _tween.Kill();
        }

        transform.localScale = 1.25f * Vector3.one;
        _tween = WbtDOTween.DOScale(WbtTree.ScaleType.General, transform, Vector3.one, 0.25f)
            .SetEase(Ease.InQuad);
    }
}
