// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (DG.Tweening): chained settings, sequences, control and queries.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease == Ease.Unset ? Ease.OutQuad : ease;
            }

            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            // This refuses only nested tweens, so a later call still changes a tween that is
            // already running. DOTween ignores SetLoops once the tween's creation is locked by its
            // start.
            if (t != null && t.active && !t.isSequenced)
            {
                t.loops = loops < 0 ? -1 : Math.Max(1, loops);
                t.loopType = loopType;
            }

            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.isSequenced)
            {
                t.delay = delay;
                t.elapsedDelay = 0f;
            }

            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null && t.active)
            {
                t.autoKill = autoKillOnCompletion;
            }

            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t != null && t.active && !t.isSequenced && !t.startupDone)
            {
                t.isSpeedBased = isSpeedBased;
            }

            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }

            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onUpdate = action;
            }

            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            if (t != null && t.active && !t.startupDone)
            {
                t.SetFrom(false);
            }

            return t;
        }

        public static T From<T>(this T t, float fromValue, bool setImmediately = true, bool isRelative = false) where T : Tweener
        {
            if (t != null && t.active && !t.startupDone)
            {
                t.SetFrom(fromValue, setImmediately, isRelative);
            }

            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active)
            {
                s.Insert(s.duration, t);
            }

            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.active)
            {
                s.Insert(atPosition, t);
            }

            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && callback != null)
            {
                s.InsertCallback(s.duration, callback);
            }

            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active)
            {
                s.duration += interval;
            }

            return s;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            // This has no null or active check, unlike DOTween's SetTarget. A null tween throws
            // here, and a killed tween still gets its target set.
            t.target = target;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.isSequenced)
            {
                return;
            }

            if (complete)
            {
                t.DoComplete();
            }

            t.DoKill();
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }

        // For coroutines: waits until the tween has completed or was killed.
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            if (t == null || !t.active)
            {
                return null;
            }

            return new WaitForTweenCompletion(t);
        }

        private sealed class WaitForTweenCompletion : CustomYieldInstruction
        {
            private readonly Tween _tween;

            public WaitForTweenCompletion(Tween tween)
            {
                _tween = tween;
            }

            public override bool keepWaiting => _tween.active && !_tween.isComplete;
        }
    }
}
