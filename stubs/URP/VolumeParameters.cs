// Stand-in for the Render Pipelines Core volume parameters (UnityEngine.Rendering): each holds its value (clamped where the real one clamps).
using System;
using UnityEngine;

namespace UnityEngine.Rendering
{
    [Serializable]
    public abstract class VolumeParameter
    {
        [SerializeField] protected bool m_OverrideState;

        public virtual bool overrideState
        {
            get => m_OverrideState;
            set => m_OverrideState = value;
        }

        public abstract void SetValue(VolumeParameter parameter);
    }

    [Serializable]
    public class VolumeParameter<T> : VolumeParameter
    {
        [SerializeField] protected T m_Value;

        public VolumeParameter() : this(default, false)
        {
        }

        protected VolumeParameter(T value, bool overrideState)
        {
            m_Value = value;
            m_OverrideState = overrideState;
        }

        public virtual T value
        {
            get => m_Value;
            set => m_Value = value;
        }

        public void Override(T x)
        {
            overrideState = true;
            // This goes through the virtual value setter, so clamped parameters clamp here; the
            // real Override writes the raw value.
            value = x;
        }

        public override void SetValue(VolumeParameter parameter)
        {
            m_Value = ((VolumeParameter<T>)parameter).m_Value;
            // Copying overrideState is extra in this stub; the real SetValue copies only the
            // value.
            m_OverrideState = parameter.overrideState;
        }
    }

    [Serializable]
    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    [Serializable]
    public class MinFloatParameter : FloatParameter
    {
        public float min;

        public MinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Max(value, min);
        }
    }

    [Serializable]
    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, min, max);
        }
    }

    [Serializable]
    public class Vector2Parameter : VolumeParameter<Vector2>
    {
        public Vector2Parameter(Vector2 value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }
}
