/*
 * A pooled spinning object. Every frame it snaps to HuangLaoBing's CenterSocket, and its hitbox
 * damages and knocks back the enemies it overlaps. After LifeTime seconds of WbtTree general time
 * it returns itself to the pool. When ActorComponentCreatable finishes creation, it picks a random
 * starting rotation and a spin direction.
 */
using EvroVel;
using EvroVel.Tool;
using DG.Tweening;
using Lean.Pool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using _VeldaRia.Scripts;

public class DaChui : MonoBehaviour, IPoolable
{
    public SimpleRotate SimpleRotate;

    public int Damage = 1000;
    public float KnockBackForce = 5f;
    public float LifeTime = 8f;

    public float RotateSpeed = 540f;
        
    private float _bornTime;

    private ActorComponentCreatable _acCreatable;
    private ActorComponentHit _acHit;
    
    
    private void Awake()
    {
        _acCreatable = GetComponent<ActorComponentCreatable>();
        _acCreatable.OnCreateFinish += OnCreateFinish;
        
        _acHit = GetComponent<ActorComponentHit>();
        _acHit.SetTargetActorType(ActorType.Enemy);
        _acHit.SetIgnoreOwnerIfExist(true);
        // The same enemy can be hit at most once every 0.5 seconds.
        _acHit.SetMinHitIntervalForEachActor(0.5f);
    }


    private void Update()
    {
        _acHit.Overlap(OverlapCallback);

        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        // Only the position follows the socket; SimpleRotate drives the rotation.
        transform.position = hlb.CenterSocket.position;
        
        // Counted from OnSpawn. Example: spawned at time 10 with LifeTime 8, it despawns on the
        // first frame after 18.
        if (WbtTree.GeneralTimeSinceLoad - _bornTime > LifeTime)
            AlraroPool.Despawn(gameObject);
    }

    private void OverlapCallback(HitBox self, HurtBox other)
    {
        // Knockback points along the hitbox's right axis, scaled by KnockBackForce.
        Vector2 knockBackForce = KnockBackForce * self.transform.right;
        Vector2 contactPoint = other.transform.position;
        var eventData = HitHurtEventData.Create(self).SetContact(contactPoint, knockBackForce).SetDamage(Damage);
        other.GetHurt(eventData);

        MomentController.Instance.StateMeleeHit(other, 0.2f);
    }

    public void OnSpawn()
    {
        _bornTime = WbtTree.GeneralTimeSinceLoad;
        // Clears the hurt list so a reused instance can hit the same enemies again.
        _acHit.ClearIgnoreHurtList();
    }

    public void OnDespawn()
    {
    }
    
    private void OnCreateFinish(Vector2 dir, float speed)
    {
        Vector3 randomDir = Random.insideUnitCircle.normalized;
        transform.rotation = Utility.XLookRotation2D(randomDir);
        // The spin speed is positive on Z when the creation direction points left and negative
        // otherwise.
        SimpleRotate.RotationSpeed = new Vector3(0, 0, dir.x < 0 ? RotateSpeed : -RotateSpeed);

    }
}
