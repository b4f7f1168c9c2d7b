/*
 * A single bubble line. Each frame it eases toward a target local position. After LifeTime seconds
 * of General time, or at once through ForceOver, it fades its group out on the Moment scale,
 * raising OnFadeOut at the start and OnDestroy just before it destroys itself.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using ALRARO;

public class BubbleItem : MonoBehaviour
{
    public CanvasGroup Group;
    
    public TextMeshProUGUI Tmp;
    
    Vector2 _targetLocalPos;
    public float LifeTime = 2;
    public float LerpK = 0.2f;
    float _timer;

    const float ForceOverFadeTime = 0.2f;
    const float NormalOverFadeTime = 0.5f;

    public event Action<BubbleItem> OnFadeOut;
    public event Action<BubbleItem> OnDestroy;
    
    public void SetText(string textKey, params object[] paras)
    {
        LocalizationManager.Apply(Tmp, textKey, paras);
    }

    public void Update()
    {
        //移动
        transform.localPosition = Vector3.Lerp(transform.localPosition, _targetLocalPos, LerpK);

        if (_over) return;
        _timer += WbtTree.GeneralDeltaTime;
        if (_timer >= LifeTime)
        {
            Over(NormalOverFadeTime);
        }
    }

    public void SetTargetLocalPos(Vector2 pos)
    {
        _targetLocalPos = pos;
    }

    public void ForceOver()
    {
        Over(ForceOverFadeTime);
    }

    bool _over;

    void Over(float fadeTime)
    {
        // The guard makes the fade and its events happen once, even if both the timer and
        // ForceOver call in.
        if (_over) return;
        _over = true;
        OnFadeOut?.Invoke(this);
        WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Group, 0, fadeTime).OnComplete(() =>
        {
            OnDestroy?.Invoke(this);
            Destroy(gameObject);
        });
    }
}
