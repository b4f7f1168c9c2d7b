// Stand-in for DOTween's shortcut extensions (ShortcutExtensions, DOTweenModuleUI, DOTweenModuleSprite, TMP text; DG.Tweening).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(Vector3Plugin.Instance, () => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.Make(Vector3Plugin.Instance, () => target.position, x => target.position = x, endValue, duration).SetTarget(target);
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var t = DOTween.Make(Vector3Plugin.Instance, () => target.position, x => target.position = x, new Vector3(0f, endValue, 0f), duration).SetTarget(target);
            t.plugOptions.axisConstraint = AxisConstraint.Y;
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.Make(Vector3Plugin.Instance, () => target.localPosition, x => target.localPosition = x, endValue, duration).SetTarget(target);
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var t = DOTween.Make(Vector3Plugin.Instance, () => target.localPosition, x => target.localPosition = x, new Vector3(endValue, 0f, 0f), duration).SetTarget(target);
            t.plugOptions.axisConstraint = AxisConstraint.X;
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var t = DOTween.Make(Vector3Plugin.Instance, () => target.localPosition, x => target.localPosition = x, new Vector3(0f, endValue, 0f), duration).SetTarget(target);
            t.plugOptions.axisConstraint = AxisConstraint.Y;
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = DOTween.Make(QuaternionPlugin.Instance, () => target.localRotation, x => target.localRotation = x, endValue, duration).SetTarget(target);
            t.plugOptions.rotateMode = mode;
            return t;
        }

        /// <summary>
        /// The randomness argument is ignored here. DOTween uses it to vary the direction of each
        /// shake, while this stub takes every offset uniformly within strength on each axis.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            var t = new ShakeTweener(() => target.localScale, x => target.localScale = x, duration, strength, vibrato, fadeOut);
            t.target = target;
            TweenManager.Add(t);
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return DOTween.Make(FloatPlugin.Instance, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material target, float endValue, string property, float duration)
        {
            var t = DOTween.Make(ColorPlugin.Instance, () => target.GetColor(property), x => target.SetColor(property, x), new Color(0f, 0f, 0f, endValue), duration).SetTarget(target);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make(FloatPlugin.Instance, () => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        }

        // Image, Text and the TextMeshPro texts are Graphics.
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            var t = DOTween.Make(ColorPlugin.Instance, () => target.color, x => target.color = x, new Color(0f, 0f, 0f, endValue), duration).SetTarget(target);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            var t = DOTween.Make(ColorPlugin.Instance, () => target.color, x => target.color = x, new Color(0f, 0f, 0f, endValue), duration).SetTarget(target);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Make(ColorPlugin.Instance, () => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.Make(Vector2Plugin.Instance, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration).SetTarget(target);
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            var t = DOTween.Make(Vector2Plugin.Instance, () => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(0f, endValue), duration).SetTarget(target);
            t.plugOptions.axisConstraint = AxisConstraint.Y;
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.Make(Vector2Plugin.Instance, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration).SetTarget(target);
            t.plugOptions.snapping = snapping;
            return t;
        }
    }
}
