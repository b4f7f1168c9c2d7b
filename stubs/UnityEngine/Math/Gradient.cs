// Stand-in for UnityEngine's Gradient (Unity engine): color and alpha keys, evaluated by blending or fixed steps.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1,
        PerceptualBlend = 2
    }

    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient : IEquatable<Gradient>
    {
        [SerializeField]
        private GradientColorKey[] m_ColorKeys;
        [SerializeField]
        private GradientAlphaKey[] m_AlphaKeys;
        [SerializeField]
        private GradientMode m_Mode;

        public Gradient()
        {
            m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
            m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
            m_Mode = GradientMode.Blend;
        }

        public GradientColorKey[] colorKeys
        {
            get => m_ColorKeys == null ? new GradientColorKey[0] : (GradientColorKey[])m_ColorKeys.Clone();
            set
            {
                GradientColorKey[] copy = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                m_ColorKeys = copy;
            }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => m_AlphaKeys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])m_AlphaKeys.Clone();
            set
            {
                GradientAlphaKey[] copy = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                m_AlphaKeys = copy;
            }
        }

        public GradientMode mode
        {
            get => m_Mode;
            set => m_Mode = value;
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color c = EvaluateColor(time);
            c.a = EvaluateAlpha(time);
            return c;
        }

        private Color EvaluateColor(float time)
        {
            GradientColorKey[] k = m_ColorKeys;
            if (k == null || k.Length == 0)
            {
                return Color.white;
            }
            if (time <= k[0].time)
            {
                return k[0].color;
            }
            for (int i = 1; i < k.Length; i++)
            {
                if (time <= k[i].time)
                {
                    // Only Fixed gets its own branch, so PerceptualBlend falls through to the same
                    // straight RGB lerp as Blend; Unity blends PerceptualBlend keys in a
                    // perceptual color space instead, so colors between keys differ from Unity's
                    // in that mode.
                    if (m_Mode == GradientMode.Fixed)
                    {
                        return k[i].color;
                    }
                    float span = k[i].time - k[i - 1].time;
                    float t = span > 0f ? (time - k[i - 1].time) / span : 1f;
                    return Color.LerpUnclamped(k[i - 1].color, k[i].color, t);
                }
            }
            return k[k.Length - 1].color;
        }

        private float EvaluateAlpha(float time)
        {
            GradientAlphaKey[] k = m_AlphaKeys;
            if (k == null || k.Length == 0)
            {
                return 1f;
            }
            if (time <= k[0].time)
            {
                return k[0].alpha;
            }
            for (int i = 1; i < k.Length; i++)
            {
                if (time <= k[i].time)
                {
                    if (m_Mode == GradientMode.Fixed)
                    {
                        return k[i].alpha;
                    }
                    float span = k[i].time - k[i - 1].time;
                    float t = span > 0f ? (time - k[i - 1].time) / span : 1f;
                    return k[i - 1].alpha + (k[i].alpha - k[i - 1].alpha) * t;
                }
            }
            return k[k.Length - 1].alpha;
        }

        public bool Equals(Gradient other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (m_Mode != other.m_Mode)
            {
                return false;
            }
            GradientColorKey[] ca = colorKeys;
            GradientColorKey[] cb = other.colorKeys;
            GradientAlphaKey[] aa = alphaKeys;
            GradientAlphaKey[] ab = other.alphaKeys;
            if (ca.Length != cb.Length || aa.Length != ab.Length)
            {
                return false;
            }
            for (int i = 0; i < ca.Length; i++)
            {
                if (ca[i].time != cb[i].time || !ca[i].color.Equals(cb[i].color))
                {
                    return false;
                }
            }
            for (int i = 0; i < aa.Length; i++)
            {
                if (aa[i].time != ab[i].time || aa[i].alpha != ab[i].alpha)
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object o) => o is Gradient g && Equals(g);

        public override int GetHashCode() => m_Mode.GetHashCode();
    }
}
