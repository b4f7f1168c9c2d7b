using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// The game's radial blur post effect: how much it blends in, how far it expands and from which
/// viewport point.
/// </summary>
public class RadialBlur : VolumeComponent
{
    public ClampedFloatParameter Blend01 = new ClampedFloatParameter(0f, 0f, 1f);
    public FloatParameter ExpandFactor = new FloatParameter(1f);
    public Vector2Parameter ExpandCenter = new Vector2Parameter(new Vector2(0.5f, 0.5f));
}
