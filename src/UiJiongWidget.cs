/*
 * Shows the jiong point bar, a row of hate dots, and the list of combat event rows, all driven by
 * callbacks from JiongSystem and CombatEventSystem. A point change animates the bar from the
 * previous value, or from 0 when carry is positive, to the new one, and lights the first
 * CurrentHate dots. Each newly prepared event spawns a row keyed by EventKey. OnRunEvents sets
 * every listed row running, and OnEndEvents syncs the rows with the system's current events,
 * removing rows whose key has gone. Both handlers iterate _eventItemList, so rows are added to and
 * removed from the list only through these handlers.
 */
using System.Collections.Generic;
using EvroVel.Tool;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using ALRARO;

public class UiJiongWidget : MonoBehaviour
{
    private float _jiongPoint;
    /// <summary>
    /// Holds the value before the latest change, so the bar animation can start from it.
    /// </summary>
    private float _lastChangedJiongPoint;
    
    public Gradient SliderFillColor;
    public Gradient SliderHandleColor;
    public Gradient TextColor;
    public AnimationCurve SliderHandleWidth;
    public AnimationCurve SliderHandleHeight;
    [FormerlySerializedAs("FacePointText")]
    public TextMeshProUGUI JiongPointText;
    public Slider Slider;
    public Image SliderFill;
    public Image SliderHandle;

    public RectTransform JiongBarTrans;
    public CanvasGroup EventCanvasGroup;
    public UiCombatEventItem EventPrefab;
    public UiJiongDot[] AllDot;
    
    Transform _eventContainer;
    /// <summary>
    /// Tweens from the latest bar animation; a new change kills them without completing, so only
    /// one animation writes to the bar at a time.
    /// </summary>
    List<DG.Tweening.Tween> _runningTween = new List<DG.Tweening.Tween>();
    
    List<UiCombatEventItem> _eventItemList;

    private void Awake()
    {
        JiongSystem.Instance.OnJiongPointChanged += OnJiongPointChanged;
        CombatEventSystem.Instance.OnRunEvents += OnRunEvents;
        CombatEventSystem.Instance.OnEndEvents += OnEndEvents;
        CombatEventSystem.Instance.OnNewEventPrepared += OnNewEventPrepared;
        EventCanvasGroup.alpha = 1;
        _eventContainer = EventCanvasGroup.transform;
        // Children already under the container are removed, so the shown rows start in step with
        // the empty list.
        GameObjectUtil.DestroyChildren(_eventContainer);
        _eventItemList = new List<UiCombatEventItem>();
        // The bar starts at 0 and every dot starts on its normal part.
        RefreshJiongBar(0);
        foreach (var dot in AllDot)
        {
            dot.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        JiongSystem.Instance.OnJiongPointChanged -= OnJiongPointChanged;
        CombatEventSystem.Instance.OnRunEvents -= OnRunEvents;
        CombatEventSystem.Instance.OnEndEvents -= OnEndEvents;
        CombatEventSystem.Instance.OnNewEventPrepared -= OnNewEventPrepared;
    }

    void OnJiongPointChanged(int carry)
    {
        _lastChangedJiongPoint = _jiongPoint;
        _jiongPoint = JiongSystem.Instance.CurrentJiongPoint;
        JiongAnimation(carry);
        var hate = JiongSystem.Instance.CurrentHate;
        // With hate 2 and five dots, dots 0 and 1 fire and the rest show normal; lit dots pop only
        // when carry is positive.
        for (var i = 0; i < AllDot.Length; i++)
        {
            if (i < hate)
            {
                AllDot[i].SetActive(true);
                if (carry > 0)
                {
                    AllDot[i].DoAnim();
                }
            }
            else
            {
                AllDot[i].SetActive(false);
            }
        }
    }

    void JiongAnimation(int carry)
    {
        float from;
        float to;
        Vector3 scale;

        // A positive carry animates from 0 with an even 1.25 pop. A rise, e.g. 40 to 70, runs from
        // the old value with the same pop, and a drop or no change squashes the height to 0.75.
        if (carry > 0)
        {
            from = 0;
            to = _jiongPoint;
            scale = new Vector3(1.25f, 1.25f, 1);
        }
        else if (_jiongPoint > _lastChangedJiongPoint)
        {
            from = _lastChangedJiongPoint;
            to = _jiongPoint;
            scale = new Vector3(1.25f, 1.25f, 1);
        }
        else
        {
            from = _lastChangedJiongPoint;
            to = _jiongPoint;
            scale = new Vector3(1.25f, 0.75f, 1);
        }

        // Killing without completing leaves the bar wherever the old tween had it; the new float
        // tween then overwrites it from its own start value.
        foreach (var tween in _runningTween)
        {
            if (tween.IsActive())
            {
                tween.Kill(complete: false);
            }
        }
        _runningTween.Clear();
        
        var seq = DOTween.Sequence();
        seq.Append(WbtDOTween.DOScale(WbtTree.ScaleType.Moment, JiongBarTrans, scale, 0.1f).SetEase(Ease.Linear));
        seq.Append(WbtDOTween.DOScale(WbtTree.ScaleType.Moment, JiongBarTrans, Vector3.one, 0.25f).SetEase(Ease.InCubic));
        _runningTween.Add(seq);
        
        // Maps 0..1 onto from..to over 0.3, so 40 to 70 shows 55 halfway through.
        var tW = WbtDOTween.Float(WbtTree.ScaleType.Moment, 0, 1, 0.3f, (float f) =>
        {
            var point = Utility.Remap(f, 0, 1, from, to);
            RefreshJiongBar(point);
        }).SetEase(Ease.Linear);
        _runningTween.Add(tW);
    }

    void RefreshJiongBar(float point)
    {
        // Points are on a 0..100 scale: the text truncates to an integer, and the gradients and
        // curves are sampled at point / 100.
        JiongPointText.text = $"{(int)point}%";
        Slider.value = point;
        var normValue = point / 100f;
        SliderFill.color = SliderFillColor.Evaluate(normValue);
        SliderHandle.color = SliderHandleColor.Evaluate(normValue);
        var width = SliderHandleWidth.Evaluate(normValue);
        var height = SliderHandleHeight.Evaluate(normValue);
        SliderHandle.transform.localScale = new Vector3(width, height, 1);
        JiongPointText.color = TextColor.Evaluate(normValue);
    }

    void OnRunEvents()
    {
        foreach (UiCombatEventItem item in _eventItemList)
        {
            item.SetRunning(true);
            item.TriggerFireAnimation();
        }
    }
    
    void OnEndEvents()
    {
        var tmpList = CombatEventSystem.Instance.CurrentEvents;
        // The loop iterates backward so that RemoveAt does not skip the next row. Each row takes
        // the first current event with its EventKey and copies that event's count and running
        // state.
        for (int i = _eventItemList.Count - 1; i >= 0; i--)
        {
            var item = _eventItemList[i];
            var matching = tmpList.Find(info => info.StaticData.EventKey == item.EventKey);
            if (matching != null)
            {
                item.RefreshCountText(matching.RemainLifeTime);
                item.SetRunning(matching.Running);
            }
            else
            {
                item.SetRunning(false);
                // The row keeps fading for 3 before destroying itself, but leaves the list at
                // once, so later run or end calls skip it.
                item.FadeOutDestroy();
                _eventItemList.RemoveAt(i);
            }
        }
    }

    void OnNewEventPrepared(CombatEventSystem.EventInfo eventInfo)
    {
        // SetColorType has to precede SetRunning, which branches on it; the row starts in its
        // waiting look and is then tracked in the list.
        var item = Instantiate(EventPrefab, _eventContainer);
        item.EventKey = eventInfo.StaticData.EventKey;
        item.SetColorType(eventInfo.StaticData.ColorType);
        item.SetText(eventInfo.StaticData.DescKey);
        item.RefreshCountText(eventInfo.RemainLifeTime);
        item.SetRunning(false);
        item.TriggerSpawnAnimation();
        _eventItemList.Add(item);
    }
}
