/*
 * Makes every child SpriteRenderer blink while in warning state by scaling each sprite's original
 * alpha with a cosine wave. Returning to normal restores the colors. The colors captured in Awake
 * are the baseline for both states, so color changes made by other code later are overwritten.
 */
using System.Collections.Generic;
using EvroVel.Tool;
using UnityEngine;
using ALRARO;


public class WarningController : MonoBehaviour
{
    enum StateEnum
    {
        Normal,
        Warning,
    }

    private const float WarningBlinkSpeed = 30f;
    private const float WarningBlinkAlpha = 0.2f;

    private StateEnum                                       _state;
    private SpriteRenderer[]                                _spriteRenderers;
    /// <summary>
    /// Colors as they were in Awake, keyed by renderer; renderers added afterwards are not
    /// included.
    /// </summary>
    private Dictionary<SpriteRenderer, Color> _startColorDic;

    private void Awake()
    {
        _state = StateEnum.Normal;
        _spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        _startColorDic = new Dictionary<SpriteRenderer, Color>();
        foreach (var spriteRenderer in _spriteRenderers)
        {
            _startColorDic.Add(spriteRenderer, spriteRenderer.color);
        }

        ToNormalState();
    }

    public void ToNormalState()
    {
        _state = StateEnum.Normal;
        foreach (KeyValuePair<SpriteRenderer, Color> kvp in _startColorDic)
        {
            kvp.Key.color = kvp.Value;
        }
    }

    public void ToWarningState()
    {
        // Only sets the state; the next Update starts the blinking.
        _state = StateEnum.Warning;
    }

    private void Update()
    {
        if (_state == StateEnum.Warning)
        {
            // The cosine of 30 × time repeats every 2π/30 ≈ 0.21 s, and its -1..1 range is
            // remapped to 0.2..1.
            var alpha = Utility.Remap(Mathf.Cos(WbtTree.GeneralTimeSinceLoad * WarningBlinkSpeed), -1, 1, WarningBlinkAlpha, 1);
            foreach (KeyValuePair<SpriteRenderer, Color> kvp in _startColorDic)
            {
                Color c = kvp.Value;
                // Multiplies rather than replaces alpha, so partly transparent sprites keep their
                // relative transparency.
                c.a *= alpha;
                kvp.Key.color = c;
            }
        }
    }
}
