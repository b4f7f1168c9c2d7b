/*
 * Each frame in which the SelectableHelper on this object is not highlighted, sends the card's FSM
 * its DESELECTED event, repeatedly rather than once.
 */
using UnityEngine;

[HideMonoScript]
public class CardDeselector : MonoBehaviour
{
    private SelectableHelper _selectable;
    private CardFsmHelper _cardHelper;
    private void Awake()
    {
        TryGetComponent(out _selectable);
        TryGetComponent(out _cardHelper);
    }

    private void Update()
    {
        if (!_selectable.IsHighlighted())
        {
            _cardHelper.HandleDeselected();
        }
    }
}
