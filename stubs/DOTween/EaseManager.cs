// Stand-in for DOTween's easing equations (DG.Tweening): maps elapsed time to an eased 0..1 factor.
using System;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        internal static float Evaluate(Ease ease, float time, float duration)
        {
            if (duration <= 0f)
            {
                return 1f;
            }

            float t = time / duration;
            if (t <= 0f)
            {
                return 0f;
            }

            if (t >= 1f)
            {
                return 1f;
            }

            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                {
                    float u = 1f - t;
                    return 1f - u * u * u;
                }
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.OutQuart:
                {
                    float u = 1f - t;
                    return 1f - u * u * u * u;
                }
                case Ease.InOutQuart:
                {
                    if (t < 0.5f)
                    {
                        return 8f * t * t * t * t;
                    }

                    float u = 1f - t;
                    return 1f - 8f * u * u * u * u;
                }
                // Every ease without a case here falls to the out-quad curve, unlike DOTween,
                // which gives each ease its own curve.
                default:
                    return t * (2f - t);
            }
        }
    }
}
