/*
 * Deals a fixed 1000-point Default-type hit to any Hlb-type actor whose hurt box overlaps this
 * actor's hit boxes, checked once per physics step. Awake points the sibling hit component at
 * ActorType.Hlb and listens to this actor's own HP damage events. With trade protection on, taking
 * HlbBody damage opens a 0.5-second window in which FixedUpdate skips the overlap, so the two
 * actors do not trade hits at once. Each hit delivered is reported through OnDamageHlb.
 */
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;

[DisallowMultipleComponent]
public class ActorComponentDamageHlb : MonoBehaviour
{
    public delegate void OnDamageHlbFunc();
    public OnDamageHlbFunc OnDamageHlb;
    private const int Damage = 1000;
    private ActorComponentHit _acHit;
    private ActorComponentHurt _acHurt;
    private ActorComponentHp _acHp;
    private float _lastGotHlbBodyDamageTime;
    private const float MuteHitTime = 0.5f;
    
    void Awake()
    {
        _acHit = GetComponent<ActorComponentHit>();
        _acHit.SetTargetActorType(ActorType.Hlb);
        _acHurt = GetComponent<ActorComponentHurt>();
        _acHp = GetComponent<ActorComponentHp>();
        _acHp.OnGotDamageAlive += OnGotDamageAlive;
        _tradeProtect = true;
    }


    private void OnGotDamageAlive(HitHurtEventData eventData)
    {
        if (eventData.DamageType == DamageType.HlbBody)
        {
            // Only HlbBody damage restarts the mute window; other damage types leave the timestamp
            // alone.
            _lastGotHlbBodyDamageTime = WbtTree.GeneralTimeSinceLoad;
        }
    }
    void FixedUpdate()
    {
        if (!_acHit.EnableHit)
        {
            return;
        }

        if (_tradeProtect)
        {
            // Example: HlbBody damage at t=10.0 blocks overlaps until the difference exceeds 0.5,
            // so hitting resumes on the first physics step after t=10.5.
            if (WbtTree.GeneralTimeSinceLoad - _lastGotHlbBodyDamageTime> MuteHitTime)
            {
                // Clearing the ignore list every step leaves ActorComponentHit's per-actor
                // interval as the only limit on repeat hits.
                _acHit.Overlap(OverlapCallback, true);
                return;
            }
        }
        else
        {
            _acHit.Overlap(OverlapCallback, true);
        }
    }

    private void OverlapCallback(HitBox self, HurtBox other)
    {
        HuangLaoBing hlb = other.AcHurt.GetComponent<HuangLaoBing>();
        // The contact normal is the unit direction from this hit box toward the HuangLaoBing
        // center.
        Vector2 contactNormal = (Vector3)(hlb.CenterPosition - (Vector2) self.transform.position).normalized;
        HitHurtEventData eventData = HitHurtEventData.Create(self)
            .SetDamage(Damage, DamageType.Default)
            .SetContact(hlb.CenterPosition, contactNormal);
        other.GetHurt(eventData);
        OnDamageHlb();
    }

    private bool _tradeProtect = true;
    public void SetTradeProtect(bool tradeProtect)
    {
        _tradeProtect = tradeProtect;
    }
}
