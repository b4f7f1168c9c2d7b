// Stand-in for URP's post-processing volume components (UnityEngine.Rendering.Universal): Bloom, Vignette, ColorLookup, LensDistortion hold their parameters.
using System;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering.Universal
{
    public interface IPostProcessComponent
    {
        bool IsActive();
        bool IsTileCompatible();
    }

    [Serializable]
    public sealed class Bloom : VolumeComponent, IPostProcessComponent
    {
        /// <summary>
        /// Only intensity is kept; URP's Bloom also has threshold, scatter, tint and other
        /// parameters.
        /// </summary>
        public MinFloatParameter intensity = new MinFloatParameter(0f, 0f);

        public bool IsActive() => intensity.value > 0f;
        public bool IsTileCompatible() => false;
    }

    [Serializable]
    public sealed class Vignette : VolumeComponent, IPostProcessComponent
    {
        public Vector2Parameter center = new Vector2Parameter(new Vector2(0.5f, 0.5f));
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);

        public bool IsActive() => intensity.value > 0f;
        public bool IsTileCompatible() => true;
    }

    [Serializable]
    public sealed class ColorLookup : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter contribution = new ClampedFloatParameter(0f, 0f, 1f);

        /// <summary>
        /// URP also requires a valid lookup texture, which this stub has no field for.
        /// </summary>
        public bool IsActive() => contribution.value > 0f;
        public bool IsTileCompatible() => true;
    }

    [Serializable]
    public sealed class LensDistortion : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, -1f, 1f);
        public Vector2Parameter center = new Vector2Parameter(new Vector2(0.5f, 0.5f));

        public bool IsActive() => Mathf.Abs(intensity.value) > 0f;
        public bool IsTileCompatible() => false;
    }
}

namespace UnityEngine.Rendering.Universal.Internal
{
    // Only imported by src (StatisticManager.cs); a type makes the namespace exist for users of this assembly.
    internal static class NamespacePlaceholder
    {
    }
}
