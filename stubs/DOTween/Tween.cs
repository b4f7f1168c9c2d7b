// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): timing, delay, loops, easing and callbacks.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;

        /// <summary>
        /// This is internal here, as are onUpdate, onStepComplete and onComplete. DOTween exposes
        /// target and these callbacks as public fields on Tween.
        /// </summary>
        internal object target;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isSequenced;
        internal bool isIndependentUpdate;
        internal bool autoKill = true;
        internal bool isSpeedBased;
        internal bool isFrom;
        internal float delay;
        internal float elapsedDelay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool startupDone;
        internal bool isComplete;
        internal float elapsed;
        internal int completedLoops;
        internal TweenCallback onUpdate;
        internal TweenCallback onStepComplete;
        internal TweenCallback onComplete;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        // Reads start values; false means the tween cannot run and is killed.
        internal abstract bool Startup();

        // Writes the target for a position inside one loop (already turned around for yoyo loops).
        internal abstract void ApplyAt(float position, int loopIndex);

        internal virtual bool TargetDestroyed()
        {
            return target is UnityEngine.Object o && o == null;
        }

        // Root tweens only: advances by one frame's delta.
        internal void Advance(float dt)
        {
            if (!active || !isPlaying)
            {
                return;
            }

            dt *= timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }

                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }

            Goto(elapsed + dt);
        }

        internal void Goto(float newElapsed)
        {
            if (!active)
            {
                return;
            }

            if (!startupDone)
            {
                startupDone = true;
                if (!Startup())
                {
                    DoKill();
                    return;
                }
            }

            if (newElapsed < 0f)
            {
                newElapsed = 0f;
            }

            bool completes = loops >= 0 && newElapsed >= FullDuration;
            if (completes)
            {
                newElapsed = FullDuration;
            }

            int prevLoops = completedLoops;
            int loopIndex;
            float position;
            if (duration <= 0f)
            {
                completedLoops = completes ? loops : 0;
                loopIndex = completes ? Math.Max(0, loops - 1) : 0;
                position = 0f;
            }
            else if (completes)
            {
                completedLoops = loops;
                loopIndex = loops - 1;
                position = duration;
            }
            else
            {
                completedLoops = (int)(newElapsed / duration);
                loopIndex = completedLoops;
                position = newElapsed - completedLoops * duration;
            }

            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                position = duration - position;
            }

            elapsed = newElapsed;
            if (!completes && isComplete)
            {
                isComplete = false;
            }

            ApplyAt(position, loopIndex);
            if (!active)
            {
                return;
            }

            Invoke(onUpdate);
            if (completedLoops != prevLoops && active)
            {
                Invoke(onStepComplete);
            }

            if (completes && !isComplete && active)
            {
                isComplete = true;
                isPlaying = false;
                Invoke(onComplete);
                if (autoKill && !isSequenced)
                {
                    DoKill();
                }
            }
        }

        internal void DoComplete()
        {
            if (!active || isComplete || loops < 0)
            {
                return;
            }

            elapsedDelay = delay;
            Goto(FullDuration);
        }

        internal virtual void DoKill()
        {
            active = false;
            isPlaying = false;
        }

        // Callback errors are logged and the tween goes on, as DOTween's safe mode does.
        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }

            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        // From(): the end value given becomes the start and the current value the end.
        internal abstract void SetFrom(bool isRelative);

        // From(value): a single number, uniform for vectors (or the constrained axis), alpha for colors.
        internal abstract void SetFrom(float fromValue, bool setImmediately, bool isRelative);
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float position;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _lastPosition = -1f;
        private int _lastLoop = -1;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void Insert(float atPosition, Tween t)
        {
            if (t == null || !t.active || t.isSequenced)
            {
                UnityEngine.Debug.LogWarning("DOTween: the tween is null, killed or already nested, it can't be added to a Sequence");
                return;
            }

            TweenManager.RemoveRoot(t);
            atPosition += t.delay;
            t.delay = 0f;
            t.elapsedDelay = 0f;
            t.isSequenced = true;
            t.autoKill = false;
            t.isSpeedBased = false;
            if (t.loops < 0)
            {
                t.loops = 1;
            }

            var item = new Item { position = atPosition, tween = t };
            int index = _items.Count;
            while (index > 0 && _items[index - 1].position > atPosition)
            {
                index--;
            }

            _items.Insert(index, item);
            float end = atPosition + t.FullDuration;
            if (end > duration)
            {
                duration = end;
            }
        }

        internal void InsertCallback(float atPosition, TweenCallback callback)
        {
            var item = new Item { position = atPosition, callback = callback };
            int index = _items.Count;
            while (index > 0 && _items[index - 1].position > atPosition)
            {
                index--;
            }

            _items.Insert(index, item);
            if (atPosition > duration)
            {
                duration = atPosition;
            }
        }

        internal override bool Startup()
        {
            return true;
        }

        internal override void ApplyAt(float position, int loopIndex)
        {
            float pos = duration > 0f ? EaseManager.Evaluate(easeType, position, duration) * duration : 0f;
            if (loopIndex != _lastLoop)
            {
                _lastLoop = loopIndex;
                _lastPosition = -1f;
            }

            foreach (var item in _items.ToArray())
            {
                if (!active)
                {
                    return;
                }

                if (item.callback != null)
                {
                    if (_lastPosition < item.position && item.position <= pos)
                    {
                        Invoke(item.callback);
                    }

                    continue;
                }

                var t = item.tween;
                if (!t.active)
                {
                    continue;
                }

                float local = pos - item.position;
                if (local < 0f && !t.startupDone)
                {
                    continue;
                }

                float full = t.FullDuration;
                local = Math.Max(0f, Math.Min(local, full));
                if (t.startupDone && t.isComplete && local >= full)
                {
                    continue;
                }

                t.Goto(local);
            }

            _lastPosition = pos;
        }

        internal override bool TargetDestroyed()
        {
            if (base.TargetDestroyed())
            {
                return true;
            }

            foreach (var item in _items)
            {
                if (item.tween != null && item.tween.active && item.tween.TargetDestroyed())
                {
                    return true;
                }
            }

            return false;
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (var item in _items)
            {
                if (item.tween != null && item.tween.active)
                {
                    item.tween.DoKill();
                }
            }
        }
    }
}
