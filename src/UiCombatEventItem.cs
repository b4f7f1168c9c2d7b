/*
 * Displays one combat event row: a localized label, a remaining-count number, and a pair of
 * wait/fire icons tinted by whether the event is bad or good. The owner sets the key, color type
 * and text. It then calls SetRunning, which branches on the color type stored by SetColorType, so
 * that setter has to come first. The label is re-localized each time an intermission starts on the
 * event bus. Scale pulses mark spawning and firing, and FadeOutDestroy fades the row to zero over
 * a duration of 3 and then destroys it.
 */
using System;
using EvroVel.Tool;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using ALRARO;
using ALRARO.HuangLaoLve3;
using ALRARO.VeldaRia;
using ALRARO.VeldaRia.UiBattle;
using ALRARO.VeldaRia.UiBattle.Hint;
using ALRARO.AlraroToolkit;
using Object = UnityEngine.Object;

public class UiCombatEventItem : MonoBehaviour
{
    /// <summary>
    /// The owning widget compares this key with each event's static data key to find which event
    /// the row belongs to; it is assigned right after instantiation.
    /// </summary>
    public string EventKey;
    /// <summary>
    /// FormerlySerializedAs lets values serialized under the listed names load into this field.
    /// </summary>
    [FormerlySerializedAs("IconGoodWait"), FormerlySerializedAs("IconWait")]
    public GameObject IconBadWait;
    [FormerlySerializedAs("IconGoodFire"), FormerlySerializedAs("IconFire")]
    public GameObject IconBadFire;
    public GameObject IconGoodWait;
    public GameObject IconGoodFire;
    public TextMeshProUGUI Text;
    public TextMeshProUGUI CountTextMultipleSign;
    public TextMeshProUGUI CountTextNum;
    public Color ColorRunningBad = Color.white;
    public Color ColorRunningGood = Color.white;
    public Color ColorWait = Color.gray;
    CanvasGroup _canvasGroup;
    StaticDataCombatEvent.ColorTypeEnum _colorType;
    /// <summary>
    /// Kept so RefreshText can re-apply the same key when an intermission starts.
    /// </summary>
    string _textKey;

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        // Subscribed in Awake and removed in OnDestroy, so the bus never calls back into a
        // destroyed row.
        EventChannelBus.Lib.OnIntermissionStart.AddListener(OnIntermissionStart);
    }

    void OnDestroy()
    {
        EventChannelBus.Lib.OnIntermissionStart.RemoveListener(OnIntermissionStart);
    }

    public void SetText(string textKey)
    {
        _textKey = textKey;
        RefreshText();
    }

    void OnIntermissionStart(EventChannelSO obj)
    {
        RefreshText();
    }

    void RefreshText()
    {
        LocalizationManager.Apply(Text, _textKey);
    }

    public void SetRunning(bool running)
    {
        // Label, count and multiply sign always share one color, and exactly one of the four icons
        // is shown; e.g. Bad with running false shows only IconBadWait, tinted ColorWait. Any
        // color type other than Bad or Good throws.
        switch (_colorType)
        {
            case StaticDataCombatEvent.ColorTypeEnum.Bad:
                Color c = running ? ColorRunningBad : ColorWait;
                Text.color = c;
                CountTextNum.color = c;
                CountTextMultipleSign.color = c;
                IconBadWait.SetActive(!running);
                IconBadFire.SetActive(running);
                IconGoodWait.SetActive(false);
                IconGoodFire.SetActive(false);
                break;
            case StaticDataCombatEvent.ColorTypeEnum.Good:
                Color c1 = running ? ColorRunningGood : ColorWait;
                Text.color = c1;
                CountTextNum.color = c1;
                CountTextMultipleSign.color = c1;
                IconBadWait.SetActive(false);
                IconBadFire.SetActive(false);
                IconGoodWait.SetActive(!running);
                IconGoodFire.SetActive(running);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void FadeOutDestroy()
    {
        // Killing earlier tweens on the canvas group keeps a pending fade from competing with this
        // one; the object is destroyed only in the completion callback.
        _canvasGroup.DOKill();
        WbtDOTween.DOFade(WbtTree.ScaleType.Moment, _canvasGroup, 0, 3).OnComplete(() => Destroy(gameObject));
    }

    public void TriggerSpawnAnimation()
    {
        // Killing tweens on the transform first lets a new pulse restart cleanly even if the
        // previous sequence was mid-way.
        transform.DOKill();
        var sq = DOTween.Sequence();
        // The scale jumps to 1.33, shrinks to 0.8 over 0.4 with an accelerating ease, then settles
        // at 1 over 0.15.
        transform.localScale = Vector3.one * 1.33f;
        var t = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, Vector3.one * 0.8f, 0.4f).SetEase(Ease.InCubic);
        sq.Append(t);
        t = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, Vector3.one, 0.15f).SetEase(Ease.Linear);
        sq.Append(t);
    }

    public void TriggerFireAnimation()
    {
        transform.DOKill();
        var sq = DOTween.Sequence();
        // The scale pulses up to 1.1 over 0.1, then eases back to 1 over 0.2.
        var t = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, Vector3.one * 1.1f, 0.1f).SetEase(Ease.Linear);
        sq.Append(t);
        t = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, Vector3.one, 0.2f).SetEase(Ease.InCubic);
        sq.Append(t);
    }

    public void RefreshCountText(int remainLifeTime)
    {
        CountTextNum.text = $"{remainLifeTime}";
    }

    /// <summary>
    /// Call this before SetRunning, which reads the stored value to choose its branch.
    /// </summary>
    public void SetColorType(StaticDataCombatEvent.ColorTypeEnum colorType)
    {
        _colorType = colorType;
    }
}
