/*
 * Applies NewRadius as the radius override on one Explosion.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlSetExplosionRadius : MonoBehaviour
{
    public Explosion TargetExplosion;
    public float NewRadius;

    public void Execute()
    {
        TargetExplosion.OverrideRadius(NewRadius);
    }
}
