/*
 * Each physics step pulls nearby collectables toward CenterTransform. The radius is reset to
 * Radius, BeforeAttract listeners may enlarge it through AddRadius, and hurt boxes inside the
 * circle are then queried. Each collectable whose effect socket lies within the radius scaled by
 * its own RadiusDampMultiplier is told to track the center.
 */
using _01_ALRARO.Scripts.Common.Lib;
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

[DisallowMultipleComponent]
public class ActorComponentAttractCollectable : MonoBehaviour
{
    public Transform CenterTransform;
    public float Radius = 1;
    public UnityEvent<ActorComponentBase> BeforeAttract;
    /// <summary>
    /// Fixed buffer for the non-allocating overlap query, so at most 16 colliders are examined per
    /// step and any beyond that are ignored.
    /// </summary>
    private readonly Collider2D[] _cache = new Collider2D[16];
    private ActorComponentBase _acBase;
    private float _actualRadius;

    private void Awake()
    {
        _acBase = GetComponent<ActorComponentBase>();
    }

    public void AddRadius(float amount)
    {
        // This only has an effect when called during BeforeAttract, because FixedUpdate resets the
        // value to Radius just before raising that event.
        _actualRadius += amount;
    }

    private void FixedUpdate()
    {
        // Resetting first keeps bonuses from piling up across steps: with Radius 1 and a listener
        // adding 0.5, every step uses 1.5 rather than 1.5, 2, 2.5 and so on.
        _actualRadius = Radius;
        BeforeAttract.Invoke(_acBase);
        var cnt = Physics2D.OverlapCircleNonAlloc(CenterTransform.position, _actualRadius,
            _cache, (int)HyLayer.LayerMask_HurtBox);
        for (var i = 0; i < cnt; i++)
        {
            var hurtBox = _cache[i].GetComponent<HurtBox>();
            if (hurtBox.AcHurt)
            {
                var acCollectable = hurtBox.AcHurt.GetComponent<ActorComponentCollectable>();
                if (acCollectable && Vector2.Distance(acCollectable.GetComponent<ActorComponentBase>().EffectSocket.position,
                        CenterTransform.position) <= _actualRadius * acCollectable.RadiusDampMultiplier)
                {
                    acCollectable.SetTrackTarget(CenterTransform);
                }
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        float actualRadius = Radius;
        if (!Application.isPlaying)
        {
            return;
        }
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(CenterTransform.position, actualRadius);
    }
}
