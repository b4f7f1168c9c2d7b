/*
 * Varies particle systems by a 0–1 level: each ScaleWrapper lerps its system's local scale, and
 * each BurstCountWrapper rewrites that system's first emission burst to a lerped count.
 * ResetToDefault puts both back to the per-entry default values.
 */
using System;
using UnityEngine;

public class VfxVisualLevel : MonoBehaviour
{
    [Serializable]
    public class ScaleWrapper
    {
        public ParticleSystem Ps;
        public Vector3        MinScale     = Vector3.one;
        public Vector3        MaxScale     = Vector3.one;
        public Vector3        DefaultScale = Vector3.one;
    }
    [Serializable]
    public class BurstCountWrapper
    {
        public ParticleSystem Ps;
        public int            MinCount     = 1;
        public int            MaxCount     = 1;
        public int            DefaultCount = 1;
    }
    public ScaleWrapper[] AllScale;
    public BurstCountWrapper[] AllBurstScale;

    public void Apply(float lerpRatio01)
    {
        foreach (var scaleWrapper in AllScale)
        {
            // Vector3.Lerp clamps the ratio to 0..1, so out-of-range levels give MinScale or
            // MaxScale.
            scaleWrapper.Ps.transform.localScale = Vector3.Lerp(scaleWrapper.MinScale, scaleWrapper.MaxScale, lerpRatio01);
        }

        foreach (var wrapper in AllBurstScale)
        {
            // The cast truncates: MinCount 2, MaxCount 7 at 0.5 lerps to 4.5, which becomes 4.
            var count = (short)Mathf.Lerp(wrapper.MinCount, wrapper.MaxCount, lerpRatio01);
            // The burst is rebuilt from the count alone, so any other settings of burst 0 made in
            // the editor are not kept.
            var burst = new ParticleSystem.Burst { minCount = count, maxCount = count };
            wrapper.Ps.emission.SetBurst(0, burst);
        }
    }

    public void ResetToDefault()
    {
        foreach (var scaleWrapper in AllScale)
        {
            scaleWrapper.Ps.transform.localScale = scaleWrapper.DefaultScale;
        }

        foreach (var wrapper in AllBurstScale)
        {
            var count = (short)wrapper.DefaultCount;
            var burst = new ParticleSystem.Burst { minCount = count, maxCount = count };
            wrapper.Ps.emission.SetBurst(0, burst);
        }
    }
}
