/*
 * Speech-bubble stack joined to a point by a line. AddText creates a text item from a hidden
 * template, pushes the existing items upward and forces them to fade, and makes the line opaque.
 * Each frame the line's far end eases toward the end position, and the canvas rides just above it.
 * Items report back through events: the line fades out when an item starts fading while the list
 * holds a single item, and destroyed items are removed from the list.
 */
using System;
using System.Collections.Generic;
using EvroVel.Tool;
using DG.Tweening;
using Lean.Pool;
using ALRARO;
using UnityEngine;
using UnityEngine.UI;

public class BubbleController : MonoBehaviour
{
    [Header("Components")]
    public LineRenderer Line;
    public GameObject ItemTemplate;
    public GameObject Canvas;
    
    [Header("Config")]
    public float LineFadeOutTime = 0.5f;
    public float LineLerpAmount = 10;
    public float HeightInterval = 15f;
    public float CanvasVerticalOffset = 0.25f;

    AlraroRenderDataSetter _lineRendererSetter;
    Tweener _tailTween;
    private Vector3 _endPosition;
    private Vector3 _startPosition;

    List<BubbleItem> _items = new List<BubbleItem>();
    
    void Awake()
    {
        ItemTemplate.gameObject.SetActive(false);
        _lineRendererSetter = Line.GetComponent<AlraroRenderDataSetter>();
    }

    void Start()
    {
        SetLineAlpha(0);
    }

    void Update()
    {
        transform.position = _startPosition;
        Line.SetPosition(0, _startPosition);
        Vector3 pos = Line.GetPosition(1);
        // The ease depends on frame rate: with LineLerpAmount 10 and a 0.016 s step, the end moves
        // 16% of the remaining distance per frame.
        pos = Vector3.Lerp(pos, _endPosition, LineLerpAmount * WbtTree.MomentDeltaTime);
        Line.SetPosition(1,pos);
        Canvas.transform.position = pos + Vector3.up * CanvasVerticalOffset;
    }

    public void SetPosition(Vector3 startPos, Vector3 endPos)
    {
        _startPosition = startPos;
        _endPosition = endPos;
    }

    public void AddText(Vector3 position, string textKey, params object[] para)
    {
        GameObject itemGo = Instantiate(ItemTemplate,position,Quaternion.identity,ItemTemplate.transform.parent);
        BubbleItem item = itemGo.GetComponent<BubbleItem>();
        item.SetText(textKey,para);
        item.SetTargetLocalPos(Vector2.zero);
        item.OnFadeOut += OnItemFadeOut;
        item.OnDestroy += OnItemDestroy;
        
        itemGo.gameObject.SetActive(true);
        for (int i = 0; i < _items.Count;i++)
        {
            BubbleItem itemTemp = _items[i];
            if (!itemTemp) continue;
            // Existing item i of n is raised by (n − i) × HeightInterval, so the newest existing
            // item sits at 15 and older items sit higher; the new item targets the origin.
            itemTemp.SetTargetLocalPos(Vector2.up * ((_items.Count - i) * HeightInterval));
            itemTemp.ForceOver();
        }
        
        _items.Add(item);

        // A new item cancels any running line fade before the line is set back to full alpha.
        if (_tailTween != null && _tailTween.IsActive()) _tailTween.Kill();

        SetLineAlpha(1);
    }

    void OnItemFadeOut(BubbleItem obj)
    {
        // The line fades only if the list holds exactly one item at the moment an item starts
        // fading.
        if (_items.Count == 1)
        {
            if (_tailTween != null && _tailTween.IsActive()) _tailTween.Kill();
            _tailTween = WbtDOTween.Float(WbtTree.ScaleType.General, 1, 0, LineFadeOutTime, SetLineAlpha);
        }
    }

    void SetLineAlpha(float alpha)
    {
        Color color = Color.white;
        color.a = alpha;
        _lineRendererSetter.SetRuntimeMultiplier("_TintColor",color);
    }

    void OnItemDestroy(BubbleItem bubbleItem)
    {
        int index = _items.IndexOf(bubbleItem);
        _items.RemoveAt(index);
    }
}
