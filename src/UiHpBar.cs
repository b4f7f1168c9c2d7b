/*
 * Draws an HP bar for the battle's HuangLaoBing. A front fill shows current HP, a back fill shows
 * target recovery HP, and a shield strip is sized from shield points, with the whole bar's width
 * proportional to max HP. Values are read every frame and again on HP-change events, and Refresh
 * writes them into anchors and sizes. When target recovery HP is lost, a strip sized to the lost
 * fraction drops and fades at the front fill's position. The white point follows the front fill
 * and gets larger shader multipliers while moving right.
 */
using System.Collections;
using System.Collections.Generic;
using EvroVel.Tool;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;
using ALRARO.AlraroToolkit;

public class UiHpBar : MonoBehaviour
{
    /// <summary>
    /// One width unit per 100 max HP, so 2500 max HP gives a bar 25 wide. The same value is also
    /// the smallest lost fraction that spawns an effect.
    /// </summary>
    private const float HlbHpToWidth = 0.01f;
    
    [Range(0, 1)]   public float FrontFill;
    [Range(0, 1)]   public float BackFill;
    [Range(0, 1)]   public float ShieldFill;

    public RectTransform FrontFillTransform;
    public RectTransform BackFillTransform;
    public RectTransform ShieldFillTransform;
    public Transform WhitePointTransform;
    public AlraroRenderDataSetter WhitePointSetter;

    [Header("Effect")]
    public float EffectTime;
    public Image EffectPrefab;

    private float _totalWidth = 100f;
    private float _lastHandlePosX;

    private void Awake()
    {
        EventChannelBus.Lib.OnHlbHpChanged.AddListener(OnHpChange);
        EventChannelBus.Lib.OnHlbTargetRecoveryHpLost.AddListener(OnHlbTargetRecoveryHpLost);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnHlbHpChanged.RemoveListener(OnHpChange);
        EventChannelBus.Lib.OnHlbTargetRecoveryHpLost.RemoveListener(OnHlbTargetRecoveryHpLost);
    }

    private void Update()
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        ReadValues(hlb);
    }
    
    private void ReadValues(HuangLaoBing hlb)
    {
        _totalWidth = hlb.AcHp.MaxHp * HlbHpToWidth;
        // Front and back fractions are clamped to 0..1, but the shield fraction is not, so shield
        // points above max HP make the strip wider than the bar.
        FrontFill = Mathf.Clamp((float)hlb.AcHp.CurrentHp / hlb.AcHp.MaxHp, 0, 1);
        BackFill = Mathf.Clamp((float)hlb.TargetRecoveryHp / hlb.AcHp.MaxHp, 0, 1);
        ShieldFill = (float)hlb.AcHp.CurrentSaiyanPoint / hlb.AcHp.MaxHp;
        Refresh();
    }
    
    public void Refresh()
    {
        // Fills stretch by anchorMax.x, so a value of 0.4 covers the left 40% of the bar.
        FrontFillTransform.anchorMax = new Vector2(FrontFill, 1);
        BackFillTransform.anchorMax = new Vector2(BackFill, 1);
        // The shield strip is placed at the back fill's position, shifted one unit left. Its width
        // is the shield fraction times the bar width, e.g. 0.1 on a bar 25 wide gives 2.5.
        ShieldFillTransform.position = BackFillTransform.position;
        ShieldFillTransform.anchoredPosition -= Vector2.right * 1f;
        var size = ShieldFillTransform.sizeDelta;
        size.x = ShieldFill * _totalWidth;
        ShieldFillTransform.sizeDelta = size;

        var rt = (RectTransform)transform;
        rt.sizeDelta = new Vector2(_totalWidth, rt.sizeDelta.y);
        
        // The white point is moved to the front fill, so it tracks current HP. Comparing its x
        // with last call's x picks multipliers of 2 and 5 while moving right, and 1 otherwise.
        WhitePointTransform.position = FrontFillTransform.position;
        var handlePos = WhitePointTransform.position;
        bool isMovingRight = handlePos.x > _lastHandlePosX;
        WhitePointSetter.SetRuntimeMultiplier("_Scope", isMovingRight ? 2 : 1);
        WhitePointSetter.SetRuntimeMultiplier("_Speed", isMovingRight ? 5 : 1);
        _lastHandlePosX = handlePos.x;
    }

    void OnHpChange(EventChannelSO eventChannelSO)
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        ReadValues(hlb);
    }
    
    void OnHlbTargetRecoveryHpLost(EventChannelSO obj)
    {
        // The event's first parameter is read as a fraction of max HP; fractions below 0.01 spawn
        // nothing.
        var lostPercentage = obj.GetFirstParaValue<float>();
        if (lostPercentage < HlbHpToWidth)
        {
            return;
        }
        
        // 创建特效：从血条位置向下移动，逐渐消失
        Image specialEffect = Instantiate(EffectPrefab, transform);
        specialEffect.gameObject.SetActive(true);
        RectTransform specialRect = specialEffect.GetComponent<RectTransform>();
        
        // 设置特效位置为血条位置
        specialRect.position = FrontFillTransform.position;
        // Width uses the same scale as the shield strip, so 0.05 lost on a bar 25 wide gives a
        // strip 1.25 wide.
        specialRect.anchoredPosition -= Vector2.right * 1f;
        var size = specialRect.sizeDelta;
        size.x = lostPercentage * _totalWidth;
        specialRect.sizeDelta = size;
        
        // 创建移动和消失动画
        WbtDOTween.DOFade(WbtTree.ScaleType.Moment, specialEffect, 0, 0.66f).SetEase(Ease.Linear);
        // Both tweens run linearly for 0.66; the strip drops 10 units and is destroyed when the
        // move completes.
        WbtDOTween.DOAnchorPosY(WbtTree.ScaleType.Moment, specialRect, specialRect.anchoredPosition.y - 10, 0.66f, false).SetEase(Ease.Linear).OnComplete(
            () =>
            {
                // 动画完成后销毁特效对象
                Destroy(specialRect.gameObject);
            });
    }
    
    /// <summary>
    /// Builds a strip centered between the front and back fill positions and spanning the distance
    /// between them. It scales and fades the strip over EffectTime, waits for both tweens, then
    /// kills them and destroys the strip.
    /// </summary>
    IEnumerator CreateEffect()
    {
        // 起始位置：当前血条位置
        var startPos = FrontFillTransform.position;
        // 终点位置：之前血条位置
        var endPos = BackFillTransform.position;
        
        // 计算方向和距离
        var distance = endPos - startPos;
        // 计算中点位置
        var midPoint = startPos + Vector3.right * distance.x / 2;

        // 实例化纹理预制体到中点位置
        var effect = Instantiate(EffectPrefab, midPoint, Quaternion.identity, transform);
        
        var size = effect.rectTransform.sizeDelta;
        // Dividing the world-space distance by the lossy x scale converts it into the strip's
        // local width.
        size.x = distance.x / transform.lossyScale.x;
        effect.rectTransform.sizeDelta = size;
        
        // AutoKill is off so both tweens stay valid for WaitForCompletion and the explicit Kill
        // calls below.
        var scaleTween = effect.rectTransform.DOScale(effect.rectTransform.localScale, EffectTime)
            .From(1f)
            .SetAutoKill(false)
            ;
        
        // 创建渐隐动画
        var fadeTween = effect.DOFade(0, EffectTime)
            .From(1f)
            .SetAutoKill(false)
            ;
        
        yield return scaleTween.WaitForCompletion();
        yield return fadeTween.WaitForCompletion();
        
        scaleTween.Kill();
        fadeTween.Kill();

        if (effect)
        {
            Destroy(effect.gameObject);
        }
    }
}
