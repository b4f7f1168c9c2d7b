/*
 * Each frame, eases a target's scale, and optionally a canvas group's alpha, toward hover or rest
 * values according to the sibling SelectableHelper's highlight state. It also toggles an optional
 * object to match. The scale target defaults to this object's own RectTransform.
 */
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using ALRARO;

[RequireComponent(typeof(SelectableHelper))]
public class UiHighlightScale : MonoBehaviour
{
    public bool IgnoreTimeScale;
    public RectTransform TransformScaleTarget;
    public float TransitionLerp = 20f;
    public float HoverScale = 1.1f;
    public float HoverAlpha = 1f;
    public float NoHoverAlpha = 0.5f;
    public CanvasGroup CanvasGroup;
    public GameObject ActiveGo;
    private SelectableHelper _selectableHelper;

    private void Awake()
    {
        TryGetComponent(out _selectableHelper);
        if (!TransformScaleTarget)
        {
            TransformScaleTarget = (RectTransform) transform;
        }
    }

    private void Update()
    {
        bool highlight = _selectableHelper.IsHighlighted();
        float targetScale = highlight ? HoverScale : 1f;
        // With TransitionLerp 20 and a delta of 0.016, each frame closes about 32% of the
        // remaining gap; Lerp clamps factors above 1, so a long frame snaps straight to the
        // target.
        float dt = IgnoreTimeScale ? Time.deltaTime : WbtTree.GeneralDeltaTime;
        TransformScaleTarget.localScale = Vector3.Lerp(TransformScaleTarget.localScale,
            Vector3.one * targetScale,
            TransitionLerp * dt);
        
        if (CanvasGroup)
        {
            float targetAlpha = highlight ? HoverAlpha : NoHoverAlpha;
            CanvasGroup.alpha = Mathf.Lerp(CanvasGroup.alpha, targetAlpha, TransitionLerp * dt);
        }

        if (ActiveGo)
        {
            // ActiveGo is shown only while highlighted.
            Utility.SetActive(ActiveGo, highlight);
        }

        if (Mathf.Abs(TransformScaleTarget.localScale.magnitude - targetScale) > Mathf.Epsilon)
        {
            LayoutRebuilder.MarkLayoutForRebuild(TransformScaleTarget);
        }
    }
}
