// Stand-in for DOTween's static entry points DOTween and DOVirtual (DG.Tweening).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(FloatPlugin.Instance, getter, setter, endValue, duration);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Add(s);
            return s;
        }

        // Kills the live tweens whose target is the given object (or that tween itself).
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }

            int count = 0;
            foreach (var t in TweenManager.Live().ToArray())
            {
                if (!t.active)
                {
                    continue;
                }

                // Matches only a tween or its target here, while DOTween also kills tweens whose
                // id equals targetOrId.
                if (ReferenceEquals(t, targetOrId) || ReferenceEquals(t.target, targetOrId))
                {
                    if (complete)
                    {
                        t.DoComplete();
                    }

                    t.DoKill();
                    count++;
                }
            }

            return count;
        }

        public static void Clear(bool destroy = false)
        {
            // The destroy flag is ignored here; in DOTween, true also destroys its object and
            // resets its setup.
            TweenManager.ClearAll();
        }

        internal static TweenerCore<T1, T2, TPlugOptions> Make<T1, T2, TPlugOptions>(TweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
            where TPlugOptions : struct
        {
            var t = new TweenerCore<T1, T2, TPlugOptions>(plugin, getter, setter, endValue, duration);
            TweenManager.Add(t);
            return t;
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            var t = DOTween.To(() => value, x => value = x, to, duration);
            t.onUpdate = () => onVirtualUpdate?.Invoke(value);
            return t;
        }

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var s = DOTween.Sequence();
            s.duration = delay;
            s.onStepComplete = callback;
            s.isIndependentUpdate = ignoreTimeScale;
            return s;
        }
    }
}
