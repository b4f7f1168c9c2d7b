// Stand-in for DOTween's TweenerCore and value plugins (DG.Tweening.Core): tweens a value through a getter and a setter.
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal T2 startValue;
        internal T2 endValue;
        internal T2 changeValue;
        internal TPlugOptions plugOptions;
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal readonly TweenPlugin<T1, T2, TPlugOptions> plugin;

        internal TweenerCore(TweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            this.plugin = plugin;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override bool Startup()
        {
            if (getter == null || setter == null)
            {
                return false;
            }

            if (!isFrom)
            {
                startValue = plugin.ConvertToStartValue(this, getter());
            }

            changeValue = plugin.Change(this);
            if (isSpeedBased)
            {
                float distance = plugin.Distance(this);
                duration = duration > 0f ? distance / duration : 0f;
            }

            return true;
        }

        internal override void ApplyAt(float position, int loopIndex)
        {
            plugin.Apply(this, EaseManager.Evaluate(easeType, position, duration));
        }

        internal override void SetFrom(bool isRelative)
        {
            isFrom = true;
            // The isRelative argument is ignored here. DOTween's From(true) takes the given end
            // value as an offset from the current value, while this stub always uses it as an
            // absolute start.
            T2 current = plugin.ConvertToStartValue(this, getter());
            startValue = endValue;
            endValue = current;
            changeValue = plugin.Change(this);
            plugin.Apply(this, 0f);
        }

        internal override void SetFrom(float fromValue, bool setImmediately, bool isRelative)
        {
            isFrom = true;
            // The isRelative argument is ignored here as well, so fromValue is always absolute. In
            // DOTween, fromValue is added to the current value when isRelative is true.
            startValue = plugin.FromScalar(this, fromValue);
            changeValue = plugin.Change(this);
            if (setImmediately)
            {
                plugin.Apply(this, 0f);
            }
        }
    }

    internal abstract class TweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        internal abstract T2 ConvertToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);
        internal abstract T2 Change(TweenerCore<T1, T2, TPlugOptions> t);
        internal abstract T2 FromScalar(TweenerCore<T1, T2, TPlugOptions> t, float value);
        internal abstract float Distance(TweenerCore<T1, T2, TPlugOptions> t);
        internal abstract void Apply(TweenerCore<T1, T2, TPlugOptions> t, float eased);
    }

    internal sealed class FloatPlugin : TweenPlugin<float, float, FloatOptions>
    {
        internal static readonly FloatPlugin Instance = new FloatPlugin();

        internal override float ConvertToStartValue(TweenerCore<float, float, FloatOptions> t, float value) => value;

        internal override float Change(TweenerCore<float, float, FloatOptions> t) => t.endValue - t.startValue;

        internal override float FromScalar(TweenerCore<float, float, FloatOptions> t, float value) => value;

        internal override float Distance(TweenerCore<float, float, FloatOptions> t) => Math.Abs(t.changeValue);

        internal override void Apply(TweenerCore<float, float, FloatOptions> t, float eased)
        {
            t.setter(t.startValue + t.changeValue * eased);
        }
    }

    internal sealed class Vector3Plugin : TweenPlugin<Vector3, Vector3, VectorOptions>
    {
        internal static readonly Vector3Plugin Instance = new Vector3Plugin();

        internal override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value) => value;

        internal override Vector3 Change(TweenerCore<Vector3, Vector3, VectorOptions> t) => t.endValue - t.startValue;

        internal override Vector3 FromScalar(TweenerCore<Vector3, Vector3, VectorOptions> t, float value)
        {
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X: return new Vector3(value, 0f, 0f);
                case AxisConstraint.Y: return new Vector3(0f, value, 0f);
                case AxisConstraint.Z: return new Vector3(0f, 0f, value);
                default: return new Vector3(value, value, value);
            }
        }

        internal override float Distance(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X: return Math.Abs(t.changeValue.x);
                case AxisConstraint.Y: return Math.Abs(t.changeValue.y);
                case AxisConstraint.Z: return Math.Abs(t.changeValue.z);
                default: return t.changeValue.magnitude;
            }
        }

        internal override void Apply(TweenerCore<Vector3, Vector3, VectorOptions> t, float eased)
        {
            Vector3 v = t.startValue + t.changeValue * eased;
            if (t.plugOptions.snapping)
            {
                v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            }

            AxisConstraint axis = t.plugOptions.axisConstraint;
            if (axis != AxisConstraint.None)
            {
                Vector3 current = t.getter();
                if (axis == AxisConstraint.X)
                {
                    current.x = v.x;
                }
                else if (axis == AxisConstraint.Y)
                {
                    current.y = v.y;
                }
                else
                {
                    current.z = v.z;
                }

                v = current;
            }

            t.setter(v);
        }
    }

    internal sealed class Vector2Plugin : TweenPlugin<Vector2, Vector2, VectorOptions>
    {
        internal static readonly Vector2Plugin Instance = new Vector2Plugin();

        internal override Vector2 ConvertToStartValue(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 value) => value;

        internal override Vector2 Change(TweenerCore<Vector2, Vector2, VectorOptions> t) => t.endValue - t.startValue;

        internal override Vector2 FromScalar(TweenerCore<Vector2, Vector2, VectorOptions> t, float value)
        {
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X: return new Vector2(value, 0f);
                case AxisConstraint.Y: return new Vector2(0f, value);
                default: return new Vector2(value, value);
            }
        }

        internal override float Distance(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X: return Math.Abs(t.changeValue.x);
                case AxisConstraint.Y: return Math.Abs(t.changeValue.y);
                default: return t.changeValue.magnitude;
            }
        }

        internal override void Apply(TweenerCore<Vector2, Vector2, VectorOptions> t, float eased)
        {
            Vector2 v = t.startValue + t.changeValue * eased;
            if (t.plugOptions.snapping)
            {
                v = new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y));
            }

            AxisConstraint axis = t.plugOptions.axisConstraint;
            if (axis != AxisConstraint.None)
            {
                Vector2 current = t.getter();
                if (axis == AxisConstraint.X)
                {
                    current.x = v.x;
                }
                else
                {
                    current.y = v.y;
                }

                v = current;
            }

            t.setter(v);
        }
    }

    internal sealed class ColorPlugin : TweenPlugin<Color, Color, ColorOptions>
    {
        internal static readonly ColorPlugin Instance = new ColorPlugin();

        internal override Color ConvertToStartValue(TweenerCore<Color, Color, ColorOptions> t, Color value) => value;

        internal override Color Change(TweenerCore<Color, Color, ColorOptions> t)
        {
            Color s = t.startValue;
            Color e = t.endValue;
            return new Color(e.r - s.r, e.g - s.g, e.b - s.b, e.a - s.a);
        }

        internal override Color FromScalar(TweenerCore<Color, Color, ColorOptions> t, float value)
        {
            Color c = t.plugOptions.alphaOnly ? t.endValue : t.getter();
            c.a = value;
            return c;
        }

        internal override float Distance(TweenerCore<Color, Color, ColorOptions> t)
        {
            Color c = t.changeValue;
            if (t.plugOptions.alphaOnly)
            {
                return Math.Abs(c.a);
            }

            return Math.Max(Math.Max(Math.Abs(c.r), Math.Abs(c.g)), Math.Max(Math.Abs(c.b), Math.Abs(c.a)));
        }

        internal override void Apply(TweenerCore<Color, Color, ColorOptions> t, float eased)
        {
            Color s = t.startValue;
            Color d = t.changeValue;
            if (t.plugOptions.alphaOnly)
            {
                Color current = t.getter();
                current.a = s.a + d.a * eased;
                t.setter(current);
                return;
            }

            t.setter(new Color(s.r + d.r * eased, s.g + d.g * eased, s.b + d.b * eased, s.a + d.a * eased));
        }
    }

    // Rotations tween their Euler angles; RotateMode.Fast takes the shortest way on each axis.
    internal sealed class QuaternionPlugin : TweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        internal static readonly QuaternionPlugin Instance = new QuaternionPlugin();

        internal override Vector3 ConvertToStartValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Quaternion value) => value.eulerAngles;

        internal override Vector3 Change(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            Vector3 d = t.endValue - t.startValue;
            return new Vector3(Shortest(d.x), Shortest(d.y), Shortest(d.z));
        }

        private static float Shortest(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }

            return angle;
        }

        internal override Vector3 FromScalar(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float value) => new Vector3(value, value, value);

        internal override float Distance(TweenerCore<Quaternion, Vector3, QuaternionOptions> t) => t.changeValue.magnitude;

        internal override void Apply(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float eased)
        {
            t.setter(Quaternion.Euler(t.startValue + t.changeValue * eased));
        }
    }

    // DOShake*: random offsets around the start value, back to it at the end.
    internal sealed class ShakeTweener : Tweener
    {
        private readonly DOGetter<Vector3> _getter;
        private readonly DOSetter<Vector3> _setter;
        private readonly Vector3 _strength;
        private readonly int _vibrato;
        private readonly bool _fadeOut;
        private Vector3 _start;
        private Vector3[] _points;

        internal ShakeTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, int vibrato, bool fadeOut)
        {
            _getter = getter;
            _setter = setter;
            this.duration = duration;
            _strength = strength;
            _vibrato = vibrato;
            _fadeOut = fadeOut;
            easeType = Ease.Linear;
        }

        internal override bool Startup()
        {
            _start = _getter();
            int count = Math.Max(2, (int)(_vibrato * duration));
            _points = new Vector3[count + 1];
            for (int i = 1; i < count; i++)
            {
                float decay = _fadeOut ? 1f - (float)i / count : 1f;
                _points[i] = new Vector3(
                    UnityEngine.Random.Range(-1f, 1f) * _strength.x,
                    UnityEngine.Random.Range(-1f, 1f) * _strength.y,
                    UnityEngine.Random.Range(-1f, 1f) * _strength.z) * decay;
            }

            return true;
        }

        internal override void ApplyAt(float position, int loopIndex)
        {
            float eased = EaseManager.Evaluate(easeType, position, duration);
            int segments = _points.Length - 1;
            float p = Math.Max(0f, Math.Min(1f, eased)) * segments;
            int i = Math.Min((int)p, segments - 1);
            float f = p - i;
            Vector3 offset = _points[i] + (_points[i + 1] - _points[i]) * f;
            _setter(_start + offset);
        }

        internal override void SetFrom(bool isRelative)
        {
        }

        internal override void SetFrom(float fromValue, bool setImmediately, bool isRelative)
        {
        }
    }
}
