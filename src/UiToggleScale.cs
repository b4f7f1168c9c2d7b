/*
 * Scales a toggle from two facts: whether it is on, and whether SelectableHelper reports it as
 * highlighted. It picks one of four configured scales and eases toward it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
[RequireComponent(typeof(SelectableHelper))]
public class UiToggleScale : MonoBehaviour
{
    [Header("Time")]
    public float TransitionLerp = 0.66f;
    
    [Header("Scales")]
    public float OffScale = 1;
    public float OffHighlightScale = 1.2f;
    public float OnScale = 0.9f;
    public float OnHighlightScale = 1;
    
    private Toggle _toggle;
    
    private SelectableHelper _selectableHelper;
    
    void Awake()
    {
        TryGetComponent(out _toggle);
        TryGetComponent(out _selectableHelper);
    }

    void Update()
    {
        bool isOn = _toggle.isOn;
        bool isHighlighted = _selectableHelper.IsHighlighted();
        
        float targetScale = 1;
        if (isOn)
        {
            targetScale = isHighlighted ? OnHighlightScale : OnScale;
        }
        else
        {
            targetScale = isHighlighted ? OffHighlightScale : OffScale;
        }
        
        // The factor is fixed per frame and not scaled by time, so the speed depends on frame
        // rate. Each frame closes 66% of the gap: from 1 toward 1.2 the scale goes to 1.132, then
        // about 1.177.
        transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * targetScale, TransitionLerp);
    }
}
