/*
 * A pooled homing projectile moved by hand in FixedUpdate. It flies along a direction and turns
 * toward an optional target. It damages the first enemy hurt box that can receive damage, then
 * despawns. It also despawns after LifeTime. OnCreateFinish clears the target on every reuse, so
 * SetTarget has to be called after it.
 */
using System;
using Lean.Pool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class HuangCurse : MonoBehaviour, IPoolable
{
    public float Speed = 3;
    public int Damage = 300;
    public float LifeTime = 5;
    
    private Vector3 _dir;
    
    private ActorComponentBase _acBase;
    private ActorComponentMovement _acMovement;
    private ActorComponentCreatable _acCreatable;
    private ActorComponentHit _acHit;
    private ActorComponentBase _target;
    private float _currentLifeTime;
    /// <summary>
    /// Guards Over so the object despawns once, even when several hurt boxes report in one overlap.
    /// </summary>
    private bool _over;

    private void Awake()
    {
        _acBase = GetComponent<ActorComponentBase>();
        _acMovement = GetComponent<ActorComponentMovement>();
        _acHit = GetComponent<ActorComponentHit>();
        _acHit.SetTargetActorType(new[] { ActorType.Enemy });
        _acHit.SetIgnoreOwnerIfExist(true);
        _acCreatable = GetComponent<ActorComponentCreatable>();
        _acCreatable.OnCreateFinish += OnCreateFinish;
    }

    private void OnCreateFinish(Vector2 dir, float speed)
    {
        // The object moves itself in FixedUpdate instead of through the movement component.
        _acMovement.IsManuallyUpdatePosition = true;
        _target = null;
        _currentLifeTime = 0;
        _dir = dir;
        _over = false;
    }

    public void SetTarget(ActorComponentBase target)
    {
        _target = target;
    }

    private void FixedUpdate()
    {
        // The check comes before the increment, so the projectile lives through the step that
        // first exceeds LifeTime.
        if (_currentLifeTime > LifeTime)
        {
            Over();
            return;
        }

        _currentLifeTime += WbtTree.GeneralDeltaTime;

        Vector2 toTarget;
        // An inactive or missing target falls back to the current direction, so the projectile
        // flies straight.
        if (_target && _target.gameObject.activeSelf)
        {
            var hurt = _target.GetComponent<ActorComponentHurt>();

            // It aims at the center of the first damage-receiving box when there is one, and
            // otherwise at the target's EffectSocket.
            if (hurt && hurt.GetFirstReceiveDamageBox())
            {
                toTarget = hurt.GetFirstReceiveDamageBox().GetCenter() - (Vector2)transform.position;
            }
            else
            {
                toTarget = _target.EffectSocket.position - transform.position;
            }
            
            toTarget.Normalize();
        }
        else
        {
            toTarget = _dir;
        }

        // With a 0.02 s fixed step, t is 0.2, so each step turns the direction a fifth of the way
        // toward the target. Renormalizing keeps the speed equal to Speed.
        _dir = Vector3.Lerp(_dir, toTarget, 10 * WbtTree.GeneralFixedDeltaTime);
        _dir.Normalize();
        transform.position += _dir * (Speed * WbtTree.GeneralFixedDeltaTime);
        _acHit.Overlap(HitCallback, true);
    }

    private void Over()
    {
        if (_over)
        {
            return;
        }

        _over = true;
        AlraroPool.Despawn(gameObject);
    }

    private void HitCallback(HitBox self, HurtBox other)
    {
        // Hurt boxes that do not receive damage are passed through without ending the projectile.
        if (!other.ReceiveDamage)
        {
            return;
        }

        var hitHurtEventData = HitHurtEventData.Create(self).SetContact(other.AcHurt.AcBase.EffectSocket.position, _dir).SetDamage(Damage, DamageType.Default);
        other.GetHurt(hitHurtEventData);
        Over();
    }

    public void OnSpawn()
    {
        
    }

    public void OnDespawn()
    {
        
    }
}
