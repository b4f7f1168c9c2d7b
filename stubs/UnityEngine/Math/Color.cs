// Stand-in for UnityEngine's Color (Unity engine): RGBA floats, named colors, blending and HSV conversion.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Color holds float channels. Color32 holds byte channels, and a Color converts to it by
    /// clamping each channel to 0..1 and rounding to even. ColorUtility parses and prints hex and
    /// named colors through Color32. Unlike Unity's types, Color and Color32 carry a
    /// Newtonsoft.Json attribute, so JSON serialization writes their public channel fields.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Color : IEquatable<Color>, IFormattable
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        public float grayscale => 0.299f * r + 0.587f * g + 0.114f * b;

        public float maxColorComponent => Math.Max(Math.Max(r, g), b);

        public Color linear => new Color(Mathf.GammaToLinearSpace(r), Mathf.GammaToLinearSpace(g), Mathf.GammaToLinearSpace(b), a);

        public Color gamma => new Color(Mathf.LinearToGammaSpace(r), Mathf.LinearToGammaSpace(g), Mathf.LinearToGammaSpace(b), a);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return LerpUnclamped(a, b, t);
        }

        public static Color LerpUnclamped(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
        public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
        public static Color operator *(Color a, float b) => new Color(a.r * b, a.g * b, a.b * b, a.a * b);
        public static Color operator *(float b, Color a) => new Color(a.r * b, a.g * b, a.b * b, a.a * b);
        public static Color operator /(Color a, float b) => new Color(a.r / b, a.g / b, a.b / b, a.a / b);

        public static bool operator ==(Color lhs, Color rhs) => (Vector4)lhs == (Vector4)rhs;
        public static bool operator !=(Color lhs, Color rhs) => !(lhs == rhs);

        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
        public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

        public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
        {
            float max = Math.Max(rgbColor.r, Math.Max(rgbColor.g, rgbColor.b));
            float min = Math.Min(rgbColor.r, Math.Min(rgbColor.g, rgbColor.b));
            float delta = max - min;
            V = max;
            if (max <= 0f)
            {
                H = 0f;
                S = 0f;
                return;
            }
            S = delta / max;
            if (delta == 0f)
            {
                H = 0f;
                return;
            }
            float h;
            if (max == rgbColor.r)
            {
                h = (rgbColor.g - rgbColor.b) / delta;
            }
            else if (max == rgbColor.g)
            {
                h = 2f + (rgbColor.b - rgbColor.r) / delta;
            }
            else
            {
                h = 4f + (rgbColor.r - rgbColor.g) / delta;
            }
            h /= 6f;
            if (h < 0f)
            {
                h += 1f;
            }
            H = h;
        }

        public static Color HSVToRGB(float H, float S, float V) => HSVToRGB(H, S, V, true);

        public static Color HSVToRGB(float H, float S, float V, bool hdr)
        {
            Color c = white;
            if (S == 0f)
            {
                c.r = V;
                c.g = V;
                c.b = V;
                return c;
            }
            if (V == 0f)
            {
                c.r = 0f;
                c.g = 0f;
                c.b = 0f;
                return c;
            }
            float h = H * 6f;
            int sector = (int)Math.Floor(h);
            float f = h - sector;
            float p = V * (1f - S);
            float q = V * (1f - S * f);
            float t = V * (1f - S * (1f - f));
            switch (((sector % 6) + 6) % 6)
            {
                case 0: c.r = V; c.g = t; c.b = p; break;
                case 1: c.r = q; c.g = V; c.b = p; break;
                case 2: c.r = p; c.g = V; c.b = t; break;
                case 3: c.r = p; c.g = q; c.b = V; break;
                case 4: c.r = t; c.g = p; c.b = V; break;
                default: c.r = V; c.g = p; c.b = q; break;
            }
            if (!hdr)
            {
                c.r = Mathf.Clamp01(c.r);
                c.g = Mathf.Clamp01(c.g);
                c.b = Mathf.Clamp01(c.b);
            }
            return c;
        }

        public override bool Equals(object other) => other is Color c && Equals(c);
        public bool Equals(Color other) => r == other.r && g == other.g && b == other.b && a == other.a;
        public override int GetHashCode() => ((Vector4)this).GetHashCode();

        public override string ToString() => ToString(null, null);
        public string ToString(string format) => ToString(format, null);

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format))
            {
                format = "F3";
            }
            if (formatProvider == null)
            {
                formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            }
            return "RGBA(" + r.ToString(format, formatProvider) + ", " + g.ToString(format, formatProvider) + ", "
                + b.ToString(format, formatProvider) + ", " + a.ToString(format, formatProvider) + ")";
        }
    }

    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Color32 : IFormattable
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        private static byte ToByte(float v)
        {
            return (byte)Math.Round(Mathf.Clamp01(v) * 255f, MidpointRounding.ToEven);
        }

        public static Color32 Lerp(Color32 a, Color32 b, float t)
        {
            t = Mathf.Clamp01(t);
            return LerpUnclamped(a, b, t);
        }

        public static Color32 LerpUnclamped(Color32 a, Color32 b, float t)
        {
            return new Color32(
                (byte)(a.r + (b.r - a.r) * t),
                (byte)(a.g + (b.g - a.g) * t),
                (byte)(a.b + (b.b - a.b) * t),
                (byte)(a.a + (b.a - a.a) * t));
        }

        public override string ToString() => ToString(null, null);
        public string ToString(string format) => ToString(format, null);

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (formatProvider == null)
            {
                formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            }
            return "RGBA(" + r.ToString(format, formatProvider) + ", " + g.ToString(format, formatProvider) + ", "
                + b.ToString(format, formatProvider) + ", " + a.ToString(format, formatProvider) + ")";
        }
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(1f, 1f, 1f, 1f);
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }
            string s = htmlString.Trim();
            if (s[0] != '#')
            {
                Color named;
                if (TryNamedColor(s.ToLowerInvariant(), out named))
                {
                    color = named;
                    return true;
                }
                return false;
            }
            string hex = s.Substring(1);
            uint value;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            byte r, g, b, a = 255;
            switch (hex.Length)
            {
                case 3:
                    r = Expand((value >> 8) & 0xF);
                    g = Expand((value >> 4) & 0xF);
                    b = Expand(value & 0xF);
                    break;
                case 4:
                    r = Expand((value >> 12) & 0xF);
                    g = Expand((value >> 8) & 0xF);
                    b = Expand((value >> 4) & 0xF);
                    a = Expand(value & 0xF);
                    break;
                case 6:
                    r = (byte)(value >> 16);
                    g = (byte)(value >> 8);
                    b = (byte)value;
                    break;
                case 8:
                    r = (byte)(value >> 24);
                    g = (byte)(value >> 16);
                    b = (byte)(value >> 8);
                    a = (byte)value;
                    break;
                default:
                    return false;
            }
            color = new Color32(r, g, b, a);
            return true;
        }

        private static byte Expand(uint nibble) => (byte)(nibble * 17);

        private static bool TryNamedColor(string name, out Color color)
        {
            switch (name)
            {
                case "red": color = new Color32(255, 0, 0, 255); return true;
                case "cyan": color = new Color32(0, 255, 255, 255); return true;
                case "blue": color = new Color32(0, 0, 255, 255); return true;
                case "darkblue": color = new Color32(0, 0, 160, 255); return true;
                case "lightblue": color = new Color32(173, 216, 230, 255); return true;
                case "purple": color = new Color32(128, 0, 128, 255); return true;
                case "yellow": color = new Color32(255, 255, 0, 255); return true;
                case "lime": color = new Color32(0, 255, 0, 255); return true;
                case "fuchsia": color = new Color32(255, 0, 255, 255); return true;
                case "magenta": color = new Color32(255, 0, 255, 255); return true;
                case "white": color = new Color32(255, 255, 255, 255); return true;
                case "silver": color = new Color32(192, 192, 192, 255); return true;
                case "grey":
                case "gray": color = new Color32(128, 128, 128, 255); return true;
                case "black": color = new Color32(0, 0, 0, 255); return true;
                case "orange": color = new Color32(255, 165, 0, 255); return true;
                case "brown": color = new Color32(165, 42, 42, 255); return true;
                case "maroon": color = new Color32(128, 0, 0, 255); return true;
                case "green": color = new Color32(0, 128, 0, 255); return true;
                case "olive": color = new Color32(128, 128, 0, 255); return true;
                case "navy": color = new Color32(0, 0, 128, 255); return true;
                case "teal": color = new Color32(0, 128, 128, 255); return true;
                case "aqua": color = new Color32(0, 255, 255, 255); return true;
                default: color = new Color(1f, 1f, 1f, 1f); return false;
            }
        }

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
        }
    }
}
