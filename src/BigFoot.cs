/*
 * A pooled hit object that checks its hit box for overlaps with enemies and enemy spells each
 * frame, deals foot-type damage with knockback to each hurt box it touches, and returns itself to
 * the pool once LifeTime seconds have passed since spawn. Awake wires the components once. OnSpawn
 * resets the birth time and hit state on every reuse. OnCreateFinish turns the object to face left
 * or right from the creation direction.
 */
using UnityEngine;
using Lean.Pool;
using ALRARO.VeldaRia;
using ALRARO;
using ALRARO.Hy2D;
using EvroVel.Tool;

public class BigFoot:MonoBehaviour,IPoolable
{
    private float _bornTime;
    public float DamageMultiplier = 4;
    public float KnockBackForce = 5f;
    public float LifeTime = 2;
    
    private ActorComponentCreatable _acCreatable;
    private ActorComponentHit _acHit;

    void Awake()
    {
        _acCreatable = GetComponent<ActorComponentCreatable>();
        _acCreatable.OnCreateFinish += OnCreateFinish;
        
        _acHit = GetComponent<ActorComponentHit>();
        _acHit.SetTargetActorType(ActorType.Enemy, ActorType.EnemySpell);
        _acHit.SetIgnoreOwnerIfExist(true);
    }

    void Update()
    {
        _acHit.Overlap(OverlapCallback);

        // Age is measured on WbtTree.GeneralTimeSinceLoad from the time stored in OnSpawn: with
        // LifeTime 2, an object spawned at 10.0 despawns on the first frame after 12.0.
        if (WbtTree.GeneralTimeSinceLoad - _bornTime > LifeTime)
        {
            AlraroPool.Despawn(gameObject,0);
        }
    }

    void OverlapCallback(HitBox self, HurtBox other)
    {
        float knockBackForce = KnockBackForce;
        // Knockback points along the object's local down axis, so it follows the rotation set in
        // OnCreateFinish.
        Vector2 knockbackDir = -transform.up;
        Vector2 knockback = knockBackForce * knockbackDir;
        Vector2 contact = other.transform.position;
        // Damage is the modified foot-damage attribute times DamageMultiplier, floored: an
        // attribute of 2.6 with a multiplier of 4 gives 10.
        int damage = Mathf.FloorToInt(AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageFoot).GetModifiedValue() * DamageMultiplier);
        HitHurtEventData hitHurtData = HitHurtEventData.Create(self).SetContact(contact,knockback).SetDamage(damage,DamageType.Foot);
        other.GetHurt(hitHurtData);
        
        if (other.BoxSurfaceType == BoxSurfaceType.Flesh)
        {
            MomentController.Instance.StateMeleeHit(other, 1f);
        }
    }

    public void OnSpawn()
    {
        _bornTime = WbtTree.GeneralTimeSinceLoad;
        // Reset on each spawn so hit state from this pooled object's previous use does not carry
        // over.
        _acHit.ClearIgnoreHurtList();
    }

    public void OnDespawn()
    {
        
    }

    void OnCreateFinish(Vector2 dir,float speed)
    {
        Vector2 xDir = dir.x > 0?Vector2.right:Vector2.left;
        transform.rotation = Utility.XLookRotation2D(xDir);
        // For leftward creation the look rotation is also flipped 180 degrees about X, which
        // reverses the local up axis and therefore the knockback direction.
        if (dir.x < 0) transform.rotation *= Quaternion.Euler(180,0,0);
    }
}
