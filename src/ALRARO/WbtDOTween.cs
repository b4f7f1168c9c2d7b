/*
 * Creates DOTween tweens and sequences whose speed follows one of three time-scale nodes. Each
 * static factory builds the tween, then registers it with its scale type in a list owned by the
 * single instance. Every frame, Update copies the node's current scale onto each live tween's
 * timeScale and drops tweens that are no longer active. The factories therefore need this
 * component's Awake to have run first. Two helpers fade a CanvasGroup's alpha and can add a move
 * or scale effect.
 */
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace ALRARO
{
    public class WbtDOTween : MonoBehaviour
    {
        public enum CanvasFadeInType
        {
            Normal,
            MoveUp,
            Stamp,
        }

        public enum CanvasFadeOutType
        {
            Normal,
            Expand,
        }

        /// <summary>
        /// Set in Awake, so the last component to wake becomes the registry the static factories
        /// write to.
        /// </summary>
        private static WbtDOTween _instance;

        public static WbtDOTween Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Pairs a tween with the node whose scale should drive it.
        /// </summary>
        struct TweenPack
        {
            public Tween Tween;
            public WbtTree.ScaleType Type;
        }

        /// <summary>
        /// Filled by RelateTimeScale; entries leave only in Update, once their tween is no longer
        /// active.
        /// </summary>
        readonly List<TweenPack> _tweenList = new List<TweenPack>();

        void Awake()
        {
            _instance = this;
        }

        void Update()
        {
            // Walks backward so RemoveAt does not shift entries that are still to be visited.
            for (var i = _tweenList.Count - 1; i >= 0; i--)
            {
                // IsActive is false once a tween has been killed, including auto-kill after it
                // completes, so such entries are pruned without touching the tween.
                if (!_tweenList[i].Tween.IsActive())
                {
                    _tweenList.RemoveAt(i);
                    continue;
                }

                // Rewritten every frame, so a change to a node's Scale01 reaches running tweens at
                // once; e.g. General at 0.5 makes a 1 second tween last 2 seconds.
                switch (_tweenList[i].Type)
                {
                    case WbtTree.ScaleType.General:
                        _tweenList[i].Tween.timeScale = WbtTree.GeneralScale;
                        break;
                    case WbtTree.ScaleType.Moment:
                        _tweenList[i].Tween.timeScale = WbtTree.MomentScale;
                        break;
                    case WbtTree.ScaleType.Pause:
                        _tweenList[i].Tween.timeScale = WbtTree.PauseScale;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Each factory creates the tween as DOTween would, registers it, and returns it so callers
        /// can chain settings such as From or SetEase.
        /// </summary>
        public static Sequence Sequence(WbtTree.ScaleType type)
        {
            var s = DOTween.Sequence();
            RelateTimeScale(s, type);
            return s;
        }

        public static Tweener Float(
            WbtTree.ScaleType type,
            float from,
            float to,
            float duration,
            TweenCallback<float> onVirtualUpdate
        )
        {
            var tweener = DOVirtual.Float(from, to, duration, onVirtualUpdate);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tween DelayedCall(
            WbtTree.ScaleType type,
            float delay,
            TweenCallback callback
        )
        {
            // The true argument makes the call ignore Unity's Time.timeScale; its speed still
            // follows the registered node through the tween's own timeScale.
            var tweener = DOVirtual.DelayedCall(delay, callback, true);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOOrthoSize(WbtTree.ScaleType type, Camera target, float endValue,
            float duration)
        {
            var tweener = target.DOOrthoSize(endValue, duration);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOLocalMove(WbtTree.ScaleType type, Transform target, Vector3 endValue,
            float duration, bool snapping = false)
        {
            var tweener = target.DOLocalMove(endValue, duration, snapping);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOLocalRotate(WbtTree.ScaleType type, Transform target, Vector3 endValue,
            float duration)
        {
            // RotateMode.Fast takes the shortest path and never rotates past 360 degrees.
            var tweener = target.DOLocalRotate(endValue, duration, RotateMode.Fast);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOScale(WbtTree.ScaleType type, Transform target, Vector3 endValue,
            float duration)
        {
            var tweener = target.DOScale(endValue, duration);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOShakeScale(WbtTree.ScaleType type, Transform target, Vector3 strength,
            float duration)
        {
            // The shake settings are fixed: 30 vibrations, 90 degrees of randomness, and no
            // fade-out of the strength over time.
            var tweener = target.DOShakeScale(duration, strength, 30, 90f, false);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOLocalMoveX(WbtTree.ScaleType type, Transform target, float endValue,
            float duration, bool snapping = false)
        {
            var tweener = target.DOLocalMoveX(endValue, duration, snapping);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOLocalMoveY(WbtTree.ScaleType type, Transform target, float endValue,
            float duration, bool snapping = false)
        {
            var tweener = target.DOLocalMoveY(endValue, duration, snapping);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOMoveY(WbtTree.ScaleType type, Transform target, float endValue,
            float duration, bool snapping = false)
        {
            var tweener = target.DOMoveY(endValue, duration, snapping);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOAnchorPosY(WbtTree.ScaleType type, RectTransform target, float endValue,
            float duration,
            bool snapping = false)
        {
            var tweener = target.DOAnchorPosY(endValue, duration, snapping);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOAnchorPos(WbtTree.ScaleType type, RectTransform target, Vector2 endValue,
            float duration,
            bool snapping = false)
        {
            var tweener = target.DOAnchorPos(endValue, duration, snapping);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOMove(WbtTree.ScaleType type, Transform target, Vector3 endValue,
            float duration,
            bool snapping = false)
        {
            var tweener = target.DOMove(endValue, duration, snapping);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOFade(WbtTree.ScaleType type, SpriteRenderer target, float endValue, float duration)
        {
            var tweener = target.DOFade(endValue, duration);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOFade(WbtTree.ScaleType type, CanvasGroup target, float endValue, float duration)
        {
            // Tweens the group's alpha, which Unity multiplies into every graphic under the group.
            var tweener = target.DOFade(endValue, duration);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOFade(WbtTree.ScaleType type, Image target, float endValue, float duration)
        {
            var tweener = target.DOFade(endValue, duration);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOFade(WbtTree.ScaleType type, Text target, float endValue, float duration)
        {
            var tweener = target.DOFade(endValue, duration);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOFade(WbtTree.ScaleType type, Material target, string propertyName,
            float endValue, float duration)
        {
            // DOTween takes the end value before the property name, the reverse of this wrapper's
            // parameter order.
            var tweener = target.DOFade(endValue, propertyName, duration);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener DOColor(WbtTree.ScaleType type, SpriteRenderer target, Color endValue,
            float duration)
        {
            var tweener = target.DOColor(endValue, duration);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tweener To(
            WbtTree.ScaleType type,
            Func<float> getter,
            Action<float> setter,
            float endValue,
            float duration
        )
        {
            // Wraps the caller's getter and setter in lambdas so plain Func and Action delegates
            // fit DOTween's getter and setter types.
            var tweener = DOTween.To(
                () => getter.Invoke(),
                v => { setter.Invoke(v); },
                endValue,
                duration
            );
            RelateTimeScale(tweener, type);
            return tweener;
        }

        /// <summary>
        /// Only registers the tween; its timeScale is first set to the node's scale on this
        /// component's next Update.
        /// </summary>
        private static void RelateTimeScale(Tween t, WbtTree.ScaleType type)
        {
            var pack = new TweenPack
            {
                Tween = t,
                Type = type
            };
            // Reads the static instance, so any factory called before Awake has assigned it fails
            // with a null reference.
            _instance._tweenList.Add(pack);
        }

        public static void CanvasGroupFadeIn(
            WbtTree.ScaleType scaleType,
            float duration,
            CanvasGroup group,
            CanvasFadeInType type = CanvasFadeInType.Normal
        )
        {
            // Alpha runs from 0 to 1 over the full duration, whatever the group's alpha was
            // before.
            Float(
                scaleType,
                0,
                1,
                duration,
                f => group.alpha = f
            );

            var self = group.transform;
            switch (type)
            {
                case CanvasFadeInType.Normal: break;
                case CanvasFadeInType.MoveUp:
                    // From() starts 25 units lower and moves to the current anchored position; the
                    // offset is taken from anchoredPosition.y, the same value the tween drives,
                    // so the start is 25 below the resting place.
                    DOAnchorPosY(scaleType, self as RectTransform, ((RectTransform)self).anchoredPosition.y - 25, duration)
                        .From();
                    break;
                case CanvasFadeInType.Stamp:
                    // From starts the scale at three times the current one and shrinks it back;
                    // e.g. (1,1,1) starts at (3,3,3). InCubic keeps the change slow at first and
                    // fast at the landing.
                    DOScale(scaleType, self, self.localScale * 3, duration)
                        .From()
                        .SetEase(Ease.InCubic);
                    break;
                default:
                    // Reached only for values outside the enum, and the alpha tween has already
                    // started by then.
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        public static void CanvasGroupFadeOut(
            WbtTree.ScaleType scaleType,
            float duration,
            CanvasGroup group,
            CanvasFadeOutType type = CanvasFadeOutType.Normal
        )
        {
            // Fades alpha from 1 to 0 even if the group was already partly transparent.
            Float(
                scaleType,
                1,
                0,
                duration,
                f => group.alpha = f
            );

            var self = group.transform;

            switch (type)
            {
                case CanvasFadeOutType.Normal: break;
                case CanvasFadeOutType.Expand:
                    // Grows to 1.2 times the current scale while fading, e.g. (1,1,1) to
                    // (1.2,1.2,1.2), and stays there afterwards.
                    DOScale(scaleType, self, self.localScale * 1.2f, duration).SetEase(Ease.OutCubic);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        public static Tweener DOFade(WbtTree.ScaleType type, TextMeshPro target, float endValue, float duration)
        {
            // The cast picks DOTween's Graphic overload of DOFade, which tweens the alpha of the
            // text color.
            var tweener = ((Graphic)target).DOFade(endValue, duration);
            RelateTimeScale(tweener, type);
            return tweener;
        }

        public static Tween DOFade(WbtTree.ScaleType type, TextMeshProUGUI target, float endValue, float duration)
        {
            // Same as the overload above but for the UI text type, and it returns Tween rather
            // than Tweener.
            var tweener = ((Graphic)target).DOFade(endValue, duration);
            RelateTimeScale(tweener, type);
            return tweener;
        }
    }
}
