/*
 * Turns particle collisions into ink splats. For each collision event against the hit object, the
 * particle's squared speed sets the splat size. The splat is placed at the 2D contact point, on
 * that object's layer.
 */
using ALRARO.VeldaRia;
using System.Collections.Generic;
using EvroVel.Tool;
using UnityEngine;

public class SplatterParticleCollision : MonoBehaviour
{
    public Vector2 VelSqrMagMinMaxPara = new(0, 200);
    public Vector2 SplatScaleMinMaxPara = new(1.5f, 2.5f);
    private ParticleSystem _ps;
    private readonly List<ParticleCollisionEvent> _collisionEvents = new();

    private void Start()
    {
        _ps = GetComponent<ParticleSystem>();
    }

    private void OnParticleCollision(GameObject other)
    {
        var numCollisionEvents = ParticlePhysicsExtensions.GetCollisionEvents(_ps, other, _collisionEvents);

        for (var i = 0; i < numCollisionEvents; i++)
        {
            var point = (Vector2)_collisionEvents[i].intersection;

            // With defaults, a squared speed of 100 maps halfway, to scale 2.
            var scale = Utility.Remap(_collisionEvents[i].velocity.sqrMagnitude, VelSqrMagMinMaxPara.x,
                VelSqrMagMinMaxPara.y, SplatScaleMinMaxPara.x, SplatScaleMinMaxPara.y);

            InkSplatManager.Instance.CreateSplat(point, Vector2.one * scale, other.layer);
        }
    }
}
