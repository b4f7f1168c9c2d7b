/*
 * Reports whether a UI control counts as highlighted. Pointer enter and exit events record whether
 * the cursor is over the control. Each frame, Update combines that with the sibling Selectable's
 * interactable state and raises OnHighlightChanged only when the result flips.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class SelectableHelper : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private bool _isHighlighted;
    private bool _isPointerInside;
    private Selectable _selectable;
    
    public UnityEvent<bool> OnHighlightChanged;

    private void Awake()
    {
        TryGetComponent(out _selectable);
    }

    /// <summary>
    /// Update assumes a Selectable on the same GameObject; TryGetComponent leaves the field null
    /// otherwise.
    /// </summary>
    private void Update()
    {
        var newState = _isPointerInside;

        // 如果不可交互，强制不亮
        if (!_selectable.IsInteractable())
            newState = false;

        // 状态变化时触发事件（可选）
        if (_isHighlighted != newState)
        {
            _isHighlighted = newState;
            OnHighlightChanged?.Invoke(newState);
        }
    }

    public bool IsHighlighted()
    {
        return _isHighlighted;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _isPointerInside = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _isPointerInside = false;
    }
}
