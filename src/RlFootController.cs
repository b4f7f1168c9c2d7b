/*
 * Spawns a foot effect at a random angle around the buff's subject each time the buff is added,
 * and moves each foot through its orbit and then its attack. Each buff tick turns every foot one
 * full turn over FootLifeTime and launches it when that time runs out. A launched foot scales up
 * and swings outward, then drives into the center. It then spawns a hit effect, hurts the subject,
 * raises OnHit and removes the buff instance. OnBuffCreate must run first because it caches the
 * subject, its hurt component, the orbit radius and the center that every later call uses.
 * _spinTasks holds feet still circling and _allVfx holds every foot effect not yet stopped.
 */
using System.Collections;
using System.Collections.Generic;
using EvroVel.Tool;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using ALRARO;
using ALRARO.VeldaRia;

public class RlFootController : MonoBehaviour, IBuffCreateHandler, IBuffAddHandler, IBuffRemoveHandler,
    IBuffTickHandler
{
    /// <summary>
    /// Raised once per landed foot; listeners can read HitActor only during this call.
    /// </summary>
    public UnityEvent OnHit;
    public float FootLifeTime = 2;
    public float FootScaleTime = 0.3f;
    public float FootAttackTime = 0.06f;
    public float FootAttackScale = 1.5f;
    public float FootKnockBackForce = 10;

    /// <summary>
    /// ActivateFeet spaces launches 1 / AttackFrequency seconds apart; 10 gives 0.1 s gaps.
    /// </summary>
    [Tooltip("rounds per second")]
    public float AttackFrequency = 10;
    

    /// <summary>
    /// Set only for the duration of OnHit.Invoke and reset to null right after.
    /// </summary>
    public ActorComponentBase HitActor { get; private set; }

    /// <summary>
    /// Radius and center are cached in OnBuffCreate from the subject's VisualRadius and
    /// EffectSocket, and every foot orbits this point.
    /// </summary>
    private float _spinRadius;
    private Transform _spinCenter;
    private ActorComponentBase _actor;
    private ActorComponentBuff _buffSubject;
    private ActorComponentHurt _hurtSubject;
    private RuntimeBuff _buffInstance;
    /// <summary>
    /// Feet still orbiting; a foot leaves this list when it is launched, either by timeout in
    /// OnBuffTick or by AlphaStrike.
    /// </summary>
    private readonly List<SpinTask> _spinTasks = new();
    /// <summary>
    /// A foot leaves this set only when its attack lands, so OnBuffRemove and OnDestroy can stop
    /// every effect still alive.
    /// </summary>
    private readonly HashSet<VfxObject> _allVfx = new();

    /// <summary>
    /// One foot: its effect, its orbit angle in degrees and the time it has spent orbiting.
    /// </summary>
    private class SpinTask
    {
        public VfxObject Vfx;
        public float CurrentAngle;
        public float ElapsedTime;

        /// <summary>
        /// Rotates the foot to CurrentAngle and then places it radius units behind its own right
        /// axis, so right points from the foot to the center; at angle 0 the foot sits at center
        /// minus (radius, 0).
        /// </summary>
        public void RefreshVfxPos(Vector2 center, float radius)
        {
            Transform vfxTrans = Vfx.transform;
            vfxTrans.rotation = Quaternion.Euler(0, 0, CurrentAngle);
            vfxTrans.position = center - (Vector2)vfxTrans.right * radius;
        }

        public void RefreshVfxScale(float scale)
        {
            Vfx.transform.localScale = scale * Vector3.one;
        }
    }

    /// <summary>
    /// Must run before OnBuffAdd and OnBuffTick, which read the cached subject, center and radius.
    /// </summary>
    public void OnBuffCreate(RuntimeBuff instance)
    {
        _buffInstance = instance;
        _actor = instance.Subject.AcBase;
        _buffSubject = instance.Subject;
        _hurtSubject = _actor.GetComponent<ActorComponentHurt>();
        _spinRadius = _actor.VisualRadius;
        _spinCenter = _actor.EffectSocket;
    }

    /// <summary>
    /// Stopping all coroutines halts any foot mid-attack, and the loop then stops every effect
    /// still tracked.
    /// </summary>
    public void OnBuffRemove(RuntimeBuff instance)
    {
        Debug.Log("脚 buff actor 死亡，停止攻击动作，并消灭所有脚");
        StopAllCoroutines();
        foreach (VfxObject vfx in _allVfx)
        {
            vfx.StopAll();
        }

        _allVfx.Clear();
    }

    public void OnBuffAdd(RuntimeBuff instance)
    {
        // Integer Random.Range excludes the upper bound, so the start angle is 0 to 359.
        int currentAngle = Random.Range(0, 360);
        // Spawn point on the circle for the start angle; the next tick repositions the foot
        // through RefreshVfxPos.
        Vector3 pos = _spinCenter.position + (Vector3)Utility.AngleToVec2(currentAngle) * _spinRadius;
        VfxObject vfx = VfxManager.SpawnEffect(VfxManager.PtrLib.Jiao, pos, Quaternion.identity);
        _spinTasks.Add(new SpinTask
        {
            Vfx = vfx,
            CurrentAngle = currentAngle
        });
        _allVfx.Add(vfx);
    }

    public void OnBuffTick(RuntimeBuff instance, float deltaTime)
    {
        // Iterating backwards keeps RemoveAt from skipping the next task.
        for (int i = _spinTasks.Count - 1; i >= 0; i--)
        {
            SpinTask spinTask = _spinTasks[i];
            // Once a foot has orbited for FootLifeTime it is launched alone and dropped from the
            // orbit list.
            if (spinTask.ElapsedTime >= FootLifeTime)
            {
                // 攻击完成，进行一踢
                StartCoroutine(ActivateFeet(new[] { spinTask }));
                _spinTasks.RemoveAt(i);
            }
            else
            {
                // 继续转圈
                spinTask.CurrentAngle -= deltaTime * 360 / FootLifeTime;
                spinTask.RefreshVfxPos(_spinCenter.position, _spinRadius);

                // Time is added after the move, so the launch check sees it on the next tick.
                spinTask.ElapsedTime += deltaTime;
            }
        }
    }

    /// <summary>
    /// Starts each foot's attack and then waits one interval measured with
    /// WbtTree.GeneralDeltaTime. Subtracting the interval carries any overshoot forward, so gaps do
    /// not drift: at interval 0.1, reaching 0.12 starts the next wait at 0.02.
    /// </summary>
    private IEnumerator ActivateFeet(SpinTask[] tasks)
    {
        float elapsedTime = 0;
        float interval = 1 / AttackFrequency;
        
        foreach (SpinTask task in tasks)
        {
            StartCoroutine(FootAttack(task));
            while (elapsedTime < interval)
            {
                elapsedTime += WbtTree.GeneralDeltaTime;
                yield return null;
            }
            elapsedTime -= interval;
        }
    }

    private IEnumerator FootAttack(SpinTask spinTask)
    {
        Transform vfxTrans = spinTask.Vfx.transform;
        Tween tween;

        // First phase: over FootScaleTime the foot grows from 1 to FootAttackScale and its radius
        // widens to 1.5 times the orbit, easing out.
        tween = WbtDOTween.Float(WbtTree.ScaleType.General, 0, 1, FootScaleTime, f =>
            {
                float scale = Utility.Remap(f, 0, 1, 1, FootAttackScale);
                spinTask.RefreshVfxScale(scale);

                float radius = Utility.Remap(f, 0, 1, _spinRadius, _spinRadius * 1.5f);
                spinTask.RefreshVfxPos(_spinCenter.position, radius);
            })
            .SetEase(Ease.OutCubic);
        yield return tween.WaitForCompletion();

        // Second phase: over FootAttackTime the radius goes linearly from _spinRadius to zero,
        // driving the foot into the center.
        tween = WbtDOTween.Float(WbtTree.ScaleType.General, 0, 1, FootAttackTime,
                f =>
                {
                    float radius = Utility.Remap(f, 0, 1, _spinRadius, 0);
                    spinTask.RefreshVfxPos(_spinCenter.position, radius);
                })
            .SetEase(Ease.Linear);
        yield return tween.WaitForCompletion();

        // The hit effect is parented to the center so it moves with the subject.
        VfxManager.SpawnEffect(VfxManager.PtrLib.JiaoQi, vfxTrans.position, vfxTrans.rotation, _spinCenter);

        // Damage comes from the DamageFoot attribute's modified value, and the knockback runs
        // along the foot's right axis, toward the center.
        int dmg = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageFoot).GetModifiedValue();
        HitHurtEventData data = HitHurtEventData
            .Create(null)
            .SetDamage(dmg, DamageType.Foot)
            .SetContact(vfxTrans.position, vfxTrans.right * FootKnockBackForce);
        // The hurt is applied to the buff's own subject.
        _hurtSubject.ManuallyGetHurt(data);

        HitActor = _hurtSubject.AcBase;
        OnHit.Invoke();
        HitActor = null;

        _allVfx.Remove(spinTask.Vfx);
        spinTask.Vfx.StopAll();

        // Every landed foot removes the buff instance from its subject.
        _buffSubject.RemoveBuff(_buffInstance, false);
        
        HyAudio.PostEvent(AK.EVENTS.PLAY_HH_FLESH_FLESH, gameObject);
    }

    /// <summary>
    /// Launches every orbiting foot as one staggered batch; the array snapshot is taken before
    /// Clear so ticks cannot launch them again.
    /// </summary>
    public void AlphaStrike()
    {
        StartCoroutine(ActivateFeet(_spinTasks.ToArray()));
        _spinTasks.Clear();
    }

    /// <summary>
    /// Stops any foot effects still tracked when this object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (_allVfx.Count > 0)
        {
            print($"Foot Controller 有没销毁的特效");
        }
        foreach (VfxObject vfx in _allVfx)
        {
            vfx.StopAll();
        }
        _allVfx.Clear();
    }
}
