/*
 * Scroll rect without movement bounds whose content eases back to the origin after each drag,
 * until the next drag begins.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapScrollRect : ScrollRect
{
    private bool _returnToZero;

    protected override void OnEnable()
    {
        base.OnEnable();
        movementType = MovementType.Unrestricted;
    }

    private void Update()
    {
        Tick(Time.deltaTime);
    }

    private void Tick(float deltaTime)
    {
        if (_returnToZero)
        {
            // Lerp with t = deltaTime·10 closes about a sixth of the remaining gap per frame at 60
            // fps, an easing that slows near zero.
            var pos = Vector3.Lerp(content.anchoredPosition, Vector3.zero, deltaTime * 10);
            SetContentAnchoredPosition(pos);
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        _returnToZero = false;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        _returnToZero = true;
    }
}
