/*
 * HandleSpawn pulls a radius from the OverrideRadius flow input and applies it to the referenced
 * Explosion.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class ExplosionOverrideRadius : MonoBehaviour
{
    public Explosion ExplosionToBeModify;
    public FlowInput2<float> OverrideRadius;

    public void HandleSpawn()
    {
        var radius = OverrideRadius.Pull();
        ExplosionToBeModify.OverrideRadius(radius);
    }
}
