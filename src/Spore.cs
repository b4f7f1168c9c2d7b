/*
 * Runs a pooled projectile that applies a carried buff on contact. Awake wires the hurt and
 * bounded events and the hit setup once. OnSpawn resets the lifetime and re-enables physics and
 * the model for each reuse. FixedUpdate ages the spore and checks for hits. Every ending (hurt,
 * bounded, timed out or hit) goes through Over, which disables the spore and hands it back to
 * AlraroPool.
 */
using System;
using Lean.Pool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using Random = UnityEngine.Random;

public class Spore : MonoBehaviour, IPoolable
{
    public float LifeTime = 5f;
    public ActorType[] HitActorType = { ActorType.Hlb };

    public StaticDataBuff CarriedBuff;

    private ActorComponentHit _acHit;
    private ActorComponentHurt _acHurt;
    private ActorComponentMovement _acMovement;
    private bool _over;
    private float _currentLifeTime;
    private Rigidbody2D _rigid;
    private ActorComponentBase _acBase;

    private void Awake()
    {
        _acHurt = GetComponent<ActorComponentHurt>();
        _acHurt.OnGetHurt += OnGetHurt;

        _acHit = GetComponent<ActorComponentHit>();
        _acHit.SetTargetActorType(HitActorType);
        _acHit.SetIgnoreOwnerIfExist(true);

        _acMovement = GetComponent<ActorComponentMovement>();
        _acMovement.OnGetBounded += OnGetBounded;

        TryGetComponent(out _rigid);
        TryGetComponent(out _acBase);
        
        _rigid.simulated = true;
        _acBase.Model.gameObject.SetActive(true);
    }

    private void OnGetHurt(HitHurtEventData eventdata)
    {
        Over();
    }

    private void OnGetBounded()
    {
        Over();
    }

    /// <summary>
    /// Once the spore has ended, _over stops aging and hit checks until OnSpawn clears it.
    /// </summary>
    private void FixedUpdate()
    {
        if (_over)
        {
            return;
        }

        _currentLifeTime += WbtTree.GeneralFixedDeltaTime;
        if (_currentLifeTime > LifeTime)
        {
            Over();
        }

        // Hit checks run only when the general time scale is at least 1.
        if (WbtTree.GeneralScale >= 1)
        {
            _acHit.Overlap(HitCallback, true, true);
        }
    }

    private void HitCallback(HitBox self, HurtBox other)
    {
        // The buff goes only to targets that receive damage, but the spore ends on any hit.
        if (CarriedBuff && other.ReceiveDamage)
        {
            other.AcHurt.GetComponent<ActorComponentBuff>().AddBuff(CarriedBuff);
        }

        Over();
    }

    private void Over()
    {
        _over = true;

        // Physics is turned off and the model hidden at once, before the pooled object is
        // despawned.
        _rigid.simulated = false;
        _acBase.Model.gameObject.SetActive(false);

        AlraroPool.Despawn(gameObject, 1);
        VfxManager.SpawnEffect(VfxManager.PtrLib.SporeBreak, transform.position, Quaternion.identity, null);
    }

    public void OnSpawn()
    {
        _over = false;
        _currentLifeTime = 0;

        _rigid.simulated = true;
        _acBase.Model.gameObject.SetActive(true);
        VfxManager.SpawnEffect(VfxManager.PtrLib.SporeBreak, transform.position, Quaternion.identity, null);
    }

    public void OnDespawn() { }
}
