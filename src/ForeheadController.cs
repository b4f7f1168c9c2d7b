/*
 * Drives a pooled object that flies at a target on a revenge trigger. TriggerRevenge restarts a
 * coroutine in three stages. It first eases the object out behind the HuangLaoBing, on the side
 * away from the target, over AnticipateTime. It then chases the target at TrackingSpeed until
 * within HitDistance, deals forehead damage with knockback, and fades out before despawning. If
 * the target is destroyed at any stage, it only fades and despawns. OnSpawn restores full opacity
 * and OnDespawn stops the coroutine, so a reused instance starts fresh.
 */
using System.Collections;
using DG.Tweening;
using Lean.Pool;
using UnityEngine;
using UnityEngine.Events;
using ALRARO;
using ALRARO.VeldaRia;

public class ForeheadController : MonoBehaviour, IPoolable
{
    [Header("Components")]
    public SpriteRenderer ForeheadRenderer;
    public SpriteRenderer LbRenderer;
    
    [Header("Events")]
    public UnityEvent OnHit;

    public float KnockBackForce = 5f;
    public float AnticipateDistance = 2f;
    public float AnticipateTime = 1f;
    public float TrackingSpeed = 10f;
    public float HitDistance = 0.5f;
    public float DisappearTime = 1f;

    public int ActualDamage { get; set; }
    public ActorComponentBase HitActor { get; private set; }

    public void TriggerRevenge(Transform revengeTarget, ActorComponentHurt hurtComponent)
    {
        // Stopping first makes a second trigger replace a flight in progress instead of running
        // two at once.
        StopAllCoroutines();
        StartCoroutine(ForeheadProcedure(revengeTarget, hurtComponent));
    }

    private IEnumerator ForeheadProcedure(Transform revengeTarget, ActorComponentHurt hurtComponent)
    {
        // The LbRenderer overlay is shown only with the LbDk perk, and it is turned off after a
        // hit lands.
        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.LbDk))
        {
            LbRenderer.gameObject.SetActive(true);
        }
        
        HyAudio.PostEvent(AK.EVENTS.PLAY_FOREHEADCHARGE, gameObject);
        
        var foreheadTrans = transform;
        var hlbTrans = BattleLogic.Instance.HuangLaoBing.CenterSocket;

        var elapsedTime = 0f;

        while (true)
        {
            if (!revengeTarget)
            {
                yield return Disappear();
                yield break;
            }

            if (elapsedTime >= AnticipateTime)
                break;

            var progress = elapsedTime / AnticipateTime;
            // Ease-out cubic: d = (1 - (1 - p)^3) * AnticipateDistance; with the default distance
            // of 2, p = 0.5 gives 1.75, so most of the pull-back happens early.
            var d = (-Mathf.Pow(1 - progress, 3) + 1) * AnticipateDistance;

            var hlbPos = hlbTrans.position;
            var dir = revengeTarget.position - hlbPos;
            // Recomputed each frame: the object sits d units from the HuangLaoBing center on the
            // side opposite the target, pointing at the target, so it tracks both as they move.
            foreheadTrans.position = -dir.normalized * d + hlbPos;
            foreheadTrans.right = dir;

            // Time comes from WbtTree.GeneralDeltaTime rather than Time.deltaTime, so the wind-up
            // and chase follow that scaled clock.
            elapsedTime += WbtTree.GeneralDeltaTime;

            yield return null;
        }

        HyAudio.PostEvent(AK.EVENTS.PLAY_FOREHEADGO, gameObject);

        while (true)
        {
            if (!revengeTarget)
            {
                yield return Disappear();
                yield break;
            }
            
            var pos = foreheadTrans.position;
            var revengeTargetPos = revengeTarget.position;

            if (Vector2.Distance(revengeTargetPos, pos) < HitDistance)
            {
                break;
            }
            
            var speed = TrackingSpeed * WbtTree.GeneralDeltaTime;
            // MoveTowards never overshoots the target, so the chase ends through the HitDistance
            // check above.
            foreheadTrans.position = Vector3.MoveTowards(pos, revengeTargetPos, speed);
            foreheadTrans.right = revengeTargetPos - pos;

            yield return null;
        }
        
        // Damage is read from the attribute system at impact, so modifiers applied during the
        // flight are included.
        var actualDamage = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageForehead).GetModifiedValue();
        ActualDamage = actualDamage;
        
        // HitActor is set only while OnHit listeners run, so they can read which actor was hit; it
        // is null at other times.
        HitActor = hurtComponent.AcBase;
        OnHit.Invoke();
        HitActor = null;

        var eventData = HitHurtEventData.Create()
            .SetDamage(ActualDamage, DamageType.Forehead)
            .SetContact(foreheadTrans.position, foreheadTrans.right * KnockBackForce);

        hurtComponent.ManuallyGetHurt(eventData);
        LbRenderer.gameObject.SetActive(false);
        
        HyAudio.PostEvent(AK.EVENTS.PLAY_HH_FLESH_FLESH, gameObject);

        yield return Disappear();
    }

    private IEnumerator Disappear()
    {
        // Fades alpha to zero on the general time scale and returns the object to the pool only
        // after the tween completes.
        var tween = WbtDOTween.DOFade(WbtTree.ScaleType.General, ForeheadRenderer, 0f, DisappearTime);
        yield return tween.WaitForCompletion();

        AlraroPool.Despawn(gameObject);
    }

    public void OnSpawn()
    {
        // Only alpha is reset, because Disappear faded it to zero before the despawn.
        var color = ForeheadRenderer.color;
        color.a = 1;
        ForeheadRenderer.color = color;
    }

    public void OnDespawn()
    {
        StopAllCoroutines();
    }
}
