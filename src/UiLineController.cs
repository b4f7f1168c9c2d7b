/*
 * Draws a straight UI line between two anchored points and eases it between a faint look and a
 * bold look. SetPositions stores the ends and calls Refresh to place, rotate and size the rect,
 * and Update then lerps the colour and the y scale toward the state set by SetBold.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;
using Object = UnityEngine.Object;

public class UiLineController : MonoBehaviour
{
    /// <summary>
    /// These are fractions of the start-to-end vector trimmed off each end: with start (0,0), end
    /// (100,0) and both margins at 0.25, Refresh places the line at (25,0) with a length of 50.
    /// </summary>
    public float StartMargin = 0.25f; // in unit of DeltaPos
    public float EndMargin = 0.25f; // in unit of DeltaPos
	
    Image _image;
    RectTransform _rectTransform;
    
    Vector2 _start;
    Vector2 _end;

    private Color BoldColor = new Color(1, 1, 1, 0.8f);
    private Color NormalColor = new Color(1, 1, 1, 0.2f);
    
    private float BoldHeight = 1.66f;
    private float NormalHeight = 1f;
    
    /// <summary>
    /// Uses components that only Refresh assigns, so SetPositions must have run before Start.
    /// </summary>
    void Start()
    {
        _image.color = NormalColor;
        _rectTransform.localScale = new Vector3(1, NormalHeight, 1);
    }

    public void Refresh()
    {
        TryGetComponent(out _rectTransform);
        TryGetComponent(out _image);
        var delta = _end - _start;
        var startPos = _start + delta * StartMargin;
        _rectTransform.anchoredPosition = startPos;
        float length = (_end - delta * EndMargin - startPos).magnitude;
        // Signed angle in degrees from the x axis to the line, positive counterclockwise; a delta
        // of (0,10) gives 90.
        float rotateAngle = Vector2.SignedAngle(Vector2.right, delta);
        _rectTransform.eulerAngles = new Vector3(0, 0, rotateAngle);
        _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, length);
    }

    /// <summary>
    /// 设置两端的坐标锚点
    /// </summary>
    public void SetPositions(Vector2 start, Vector2 end)
    {
        _start = start;
        _end = end;
        Refresh();
    }

    public void SetBold(bool b)
    {
        _bold = b;
    }

    /// <summary>
    /// Sets the line's thickness, which bold mode then multiplies through localScale.y, up to 1.66
    /// at full bold.
    /// </summary>
    public void SetWidth(float width)
    {
        var tmpSizeDelta = _rectTransform.sizeDelta;
        tmpSizeDelta.y = width;
        _rectTransform.sizeDelta = tmpSizeDelta;
    }

    private bool _bold;
    
    void Update()
    {
        _image.color = Color.Lerp(_image.color, _bold ? BoldColor : NormalColor, 15 * WbtTree.GeneralDeltaTime);

        float currentHeight = Mathf.Lerp(_rectTransform.localScale.y, _bold ? BoldHeight : NormalHeight, 15 * WbtTree.GeneralDeltaTime);
        _rectTransform.localScale = new Vector3(1, currentHeight, 1);
    }
}
