/*
 * Moves this UI element to follow the mouse each frame. The screen point is turned into world
 * space, then into viewport space, and then scaled to the canvas size.
 */
using UnityEngine;

public class UiCameraPosition : MonoBehaviour
{
    private Camera _mainCam;
    private Canvas _canvas;
    private RectTransform _canvasRect;

    private void Awake()
    {
        _mainCam = Camera.main;
        _canvas = GetComponentInParent<Canvas>();
        _canvasRect = _canvas.GetComponent<RectTransform>();
    }
    
    private void Update()
    {
        Vector2 worldMousePos = _mainCam.ScreenToWorldPoint(Input.mousePosition);
        // Viewport space runs from 0 to 1 starting at the bottom-left. Scaling by the canvas size
        // and subtracting half of it gives a position relative to the centre, so (0.5, 0.5) on a
        // 1920x1080 canvas becomes (0, 0).
        var viewMousePos = Vector2.Scale(_mainCam.WorldToViewportPoint(worldMousePos), _canvasRect.sizeDelta) - _canvasRect.sizeDelta / 2;
        transform.localPosition = viewMousePos;
    }
}
