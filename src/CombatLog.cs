/*
 * Shows a stack of short combat messages. Each Log call creates a text on the parent canvas plus
 * an invisible placeholder under this object, and the text eases toward its placeholder every
 * frame. While any text is shown, the oldest one leaves for each DigestTime of accumulated time,
 * sliding by MoveDeltaX and fading before it is destroyed. The list and the dictionary together
 * pair each visible text with its placeholder.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CombatLog : MonoBehaviour
{
    public float LerpAmount = 10f;
    public float DigestTime = 1f;

    [Header("Enter")]
    public float StartScale = 2f;
    public float ScaleTime = 1f;

    [Header("Leave")]
    public float MoveTime = 1f;
    public float MoveDeltaX = -10f;

    public TextMeshProUGUI TextPrefab;

    public static CombatLog Instance { get; private set; }

    private readonly List<TextMeshProUGUI> _textControls = new List<TextMeshProUGUI>();
    /// <summary>
    /// Each text in _textControls has exactly one entry here; both are added in Log and removed
    /// together in Tick.
    /// </summary>
    private readonly Dictionary<TextMeshProUGUI, Transform> _layoutTransformByText = new Dictionary<TextMeshProUGUI, Transform>();
    private Canvas _canvas;
    private RectTransform _rectTransform;
    private float _elapsedTime;

    private void Awake()
    {
        Instance = this;
        _canvas = GetComponentInParent<Canvas>();
        TryGetComponent(out _rectTransform);
    }

    private void Update()
    {
        Tick(Time.deltaTime);
    }

    private void Tick(float deltaTime)
    {
        foreach (var text in _textControls)
        {
            var textTransform = text.transform;
            var layoutTransform = _layoutTransformByText[text];

            // The factor LerpAmount*deltaTime gives frame-rate-dependent easing; at 10 and 60 fps
            // each frame closes about a sixth of the remaining gap.
            textTransform.position = Vector3.Lerp(textTransform.position, layoutTransform.position, LerpAmount * deltaTime);
        }

        // Time accumulates only while texts are shown, so an idle log builds up no backlog to
        // dismiss all at once.
        if (_textControls.Count == 0) return;

        // A loop rather than an if lets one long frame dismiss several texts; e.g. with DigestTime
        // 1 and 2.3 accumulated, two are removed and 0.3 remains.
        while (_elapsedTime >= DigestTime)
        {
            if (_textControls.Count == 0)
            {
                _elapsedTime = 0f;
                break;
            }

            var textControl = _textControls[0];
            var layoutTransform = _layoutTransformByText[textControl];

            _textControls.RemoveAt(0);
            _layoutTransformByText.Remove(textControl);
            // Destroying the placeholder removes it from this object's children, while the text
            // itself is animated out separately.
            Destroy(layoutTransform.gameObject);

            StartCoroutine(TextDisappearAnimation(textControl));

            _elapsedTime -= DigestTime;
        }

        _elapsedTime += deltaTime;
    }

    private IEnumerator TextDisappearAnimation(TextMeshProUGUI textControl)
    {
        // 移动到目标位置，并执行淡出
        var targetPosition = textControl.transform.position + Vector3.right * MoveDeltaX;

        var seqAnimation = DOTween.Sequence();
        seqAnimation.Insert(0, textControl.DOFade(0f, MoveTime));
        seqAnimation.Insert(0, textControl.transform.DOMove(targetPosition, MoveTime));

        yield return seqAnimation.WaitForCompletion();
        Destroy(textControl.gameObject);
    }

    public void Log(string text, float fontSize = 30f)
    {
        var textControl = Instantiate(TextPrefab, _canvas.transform);
        var textRectTransform = textControl.rectTransform;
        textControl.text = text;
        textControl.fontSize = fontSize;

        var layoutObject = new GameObject("LogLayoutObject");
        var layoutRectTransform = layoutObject.AddComponent<RectTransform>();
        layoutRectTransform.SetParent(transform, false);

        // The mesh and layout update first so the text's sizeDelta is current before the
        // placeholder copies it; this object is then rebuilt so the placeholder gets its final
        // position.
        textControl.ForceMeshUpdate();
        LayoutRebuilder.ForceRebuildLayoutImmediate(textRectTransform);

        layoutRectTransform.sizeDelta = textRectTransform.sizeDelta;
        LayoutRebuilder.ForceRebuildLayoutImmediate(_rectTransform);

        // The text starts at its placeholder, so the lerp in Tick has no distance to cover at
        // first.
        textRectTransform.position = layoutRectTransform.position;

        // Scales in from StartScale down to 1 over ScaleTime.
        textRectTransform.DOScale(1f, ScaleTime)
            .From(StartScale);

        _textControls.Add(textControl);
        _layoutTransformByText[textControl] = layoutRectTransform;
    }
}
