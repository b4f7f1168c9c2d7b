/*
 * A pooled projectile whose life is one coroutine started on spawn. A seed is launched upward with
 * a random sideways speed and flies for the time a jump to PlantHeight takes. It then waits while
 * a progress bar fills over GrowthTime. Finally it pops into a radish that steers toward the first
 * enemy found within TriggerRange. An enemy overlap, or ExplodeTime running out, triggers a single
 * explosion whose damage comes from an attribute, and the object then returns to the pool. Held
 * perks enlarge it on spawn, spin it and change its tracking speed.
 */
using System;
using System.Collections;
using DG.Tweening;
using Lean.Pool;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;
using static ALRARO.WbtTree;

public class RadishController : MonoBehaviour, IPoolable
{
    /// <summary>
    /// 种子模式
    /// </summary>
    [Header("Seed Parameters")]
    public float PlantHeight = 1f;

    /// <summary>
    /// Also sets the launch speed together with PlantHeight.
    /// </summary>
    public float Gravity = 30f;
    public float GrowthTime = 4f;
    /// <summary>
    /// SmoothDamp smoothing time for the horizontal speed decaying to zero.
    /// </summary>
    public float XDampTime;
    /// <summary>
    /// The initial horizontal speed is drawn from -XSpeed to XSpeed.
    /// </summary>
    public float XSpeed;

    /// <summary>
    /// 萝卜模式
    /// </summary>
    [Header("Radish Parameters")]
    public float ExplodeTime = 10f;

    /// <summary>
    /// During the last IndicateTime seconds before timeout, the progress bar shows a countdown.
    /// </summary>
    public float IndicateTime = 3f;

    [Header("Seeking Parameters")]
    public float TriggerRange;

    public float TrackingSpeed;
    public float LbJTrackingSpeed;
    /// <summary>
    /// Fixed acceleration magnitude applied toward the desired velocity.
    /// </summary>
    public float SteeringForce;

    [Header("Components")]
    public Transform AnimationTransform;

    public CreateLogic ExplosionCreateLogic;
    public GameObject SeedRoot;
    public GameObject RadishRoot;
    public GameObject ProgressRoot;
    public Image ProgressFill;
    private static readonly int Float = Animator.StringToHash("Float");
    private static readonly int Stabilize = Animator.StringToHash("Stabilize");
    private ActorComponentHit _acHit;
    private ActorComponentHurt _acHurt;
    private ActorComponentBase _acBase;
    private Animator _animator;
    private Transform _radishTrans;
    private Transform _found;
    /// <summary>
    /// Reference velocity state that SmoothDamp carries between frames.
    /// </summary>
    private float _accelerationX;
    /// <summary>
    /// Stops a hit and the timeout from both producing an explosion. It is reset on each spawn.
    /// </summary>
    private bool _exploded;
    private Transform _trackingTarget;
    private Vector3 _velocity;
    /// <summary>
    /// Turned off during the pop-in animation so no hit can trigger then.
    /// </summary>
    private bool _checkHit = true;

    private void Awake()
    {
        _radishTrans = transform;
        _animator = GetComponentInChildren<Animator>();
        _acBase = GetComponent<ActorComponentBase>();
        _acHit = GetComponent<ActorComponentHit>();
        // Hits only enemies and ignores its owner.
        _acHit.SetTargetActorType(ActorType.Enemy);
        _acHit.SetIgnoreOwnerIfExist(true);
    }

    private void FixedUpdate()
    {
        if (_checkHit)
        {
            // Any enemy overlap, including during the seed and growth phases, calls OnHit and
            // explodes.
            _acHit.Overlap(OnHit);
        }
    }

    private void Update()
    {
        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.LbJ))
        {
            // Spins at 540 degrees per second while the LbJ perk is held.
            transform.Rotate(0, 0, 360 * 1.5f * WbtTree.GeneralDeltaTime);
        }
    }

    public void OnSpawn()
    {
        Vector3 scale = Vector3.one;
        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.XBR1))
        {
            // Pooled objects keep their old scale, so it is reassigned every spawn: 1.5x with
            // XBR1, otherwise 1.
            scale = Vector3.one * 1.5f;
        }

        transform.localScale = scale;
        StartCoroutine(RadishProcedure());
    }

    public void OnDespawn()
    {
        // Stops the procedure so a reused instance restarts from the seed phase.
        StopAllCoroutines();
    }

    private void OnHit(HitBox self, HurtBox other)
    {
        Explode();
    }

    private IEnumerator RadishProcedure()
    {
        _exploded = false;
        _trackingTarget = null;
        SeedRoot.SetActive(true);
        RadishRoot.SetActive(false);
        ProgressRoot.SetActive(false);

        // 种子模式
        #region 计算初速度

        // 九上物理
        float velocityY = Kinematic.JumpVelocityY(PlantHeight, Gravity);
        Vector3 velocity = Vector3.up * velocityY;
        velocity.x = UnityEngine.Random.Range(-XSpeed, XSpeed);
        // The time to rise and fall back to launch height is 2·vy/g. For example, vy 6 and Gravity
        // 30 give 0.4 s.
        float plantTime = velocityY / Gravity * 2;

        #endregion

        float elapsedTime = 0;
        while (true)
        {
            float dt = GeneralDeltaTime;
            // Velocity is updated before position, so each step moves with the new velocity.
            velocity += Vector3.down * Gravity * dt;
            velocity.x = Mathf.SmoothDamp(velocity.x, 0, ref _accelerationX, XDampTime);
            Vector3 delta = velocity * dt;
            _radishTrans.position += delta;
            elapsedTime += dt;
            // The seed phase ends by elapsed time, not by position, so the landing height can
            // differ slightly from the launch height.
            if (elapsedTime >= plantTime)
            {
                break;
            }

            yield return null;
        }

        // 生长模式
        elapsedTime = 0;
        ProgressRoot.SetActive(true);
        while (true)
        {
            // The fill is set before time advances. With GrowthTime 4, elapsed 2 shows 0.5, and
            // the loop exits before drawing a full bar.
            ProgressFill.fillAmount = elapsedTime / GrowthTime;
            float dt = GeneralDeltaTime;
            elapsedTime += dt;
            if (elapsedTime >= GrowthTime)
            {
                break;
            }

            yield return null;
        }

        {
            SeedRoot.SetActive(false);
            RadishRoot.SetActive(true);
            ProgressRoot.SetActive(false);
            _animator.SetTrigger(Float);
            _checkHit = false;
            AnimationTransform.localScale = Vector3.zero;
            // Scales up to 1.2 in 0.15 s, settles to 1 in 0.05 s, then waits 0.1 s before hit
            // checks resume.
            Tweener tweener = WbtDOTween.DOScale(ScaleType.General, AnimationTransform, Vector3.one * 1.2f, 0.15f);
            yield return tweener.WaitForCompletion();
            tweener = WbtDOTween.DOScale(ScaleType.General, AnimationTransform, Vector3.one, 0.05f);
            yield return tweener.WaitForCompletion();
            yield return WbtTree.WaitForSeconds(0.1f, ScaleType.General);
            _checkHit = true;
        }

        // 萝卜模式，自动追踪，飞向敌人
        elapsedTime = 0;
        // Steering starts from rest in the radish phase.
        _velocity = Vector3.zero;
        while (true)
        {
            float dt = GeneralDeltaTime;
            Steering(dt);
            float remainTime = ExplodeTime - elapsedTime;
            // With ExplodeTime 10 and IndicateTime 3, the bar appears after 7 s. At 8.5 s elapsed,
            // 1.5 s remain and the fill is 0.5.
            if (remainTime < IndicateTime)
            {
                ProgressRoot.SetActive(true);
                ProgressFill.fillAmount = (IndicateTime - remainTime) / IndicateTime;
            }

            elapsedTime += dt;
            if (elapsedTime >= ExplodeTime)
            {
                break;
            }

            yield return null;
        }

        Explode();
    }

    private void Steering(float deltaTime)
    {
        Vector3 position = transform.position;
        Vector3 desiredVelocity = Vector3.zero;
        // A destroyed target transform reads as false, which sends the radish back to searching.
        if (_trackingTarget)
        {
            Vector3 to = _trackingTarget.position - position;
            float trackingSpeed = TrackingSpeed;
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.LbJ))
            {
                trackingSpeed = LbJTrackingSpeed;
            }

            desiredVelocity = to.normalized * trackingSpeed;
        }
        else
        {
            // While searching, the desired velocity stays zero, so the radish brakes. If the
            // overlap reports several enemies, the last one assigned becomes the target.
            ActorUtil.OverlapActorBase(transform.position, TriggerRange, ActorType.Enemy, ((actor, _) => { _trackingTarget = actor.EffectSocket; }));
        }

        // 减去现有速度
        Vector3 velocityDiff = desiredVelocity - _velocity;
        // 生成合力
        Vector3 steering = SteeringForce * velocityDiff.normalized;
        // 在当前速度上叠加合力
        _velocity = _velocity + steering * deltaTime;
        // 移动物体
        Vector3 position_diff = _velocity * deltaTime;
        // Velocity moves toward the desired velocity at a constant SteeringForce; a zero
        // difference normalizes to zero and adds no force. For example, starting at rest with
        // desired (5,0,0), SteeringForce 20 and dt 0.02, velocity becomes (0.4,0,0).
        transform.position = position + position_diff;
    }

    private void Explode()
    {
        if (_exploded)
        {
            return;
        }

        _exploded = true;
        // OverrideExplosionDamage is passed as a callback that receives the spawned explosion.
        ExplosionCreateLogic.Run(_acBase, _radishTrans.position, Vector3.right, OverrideExplosionDamage);
        // Despawning runs OnDespawn, which stops the coroutine even when Explode was called from
        // inside it.
        AlraroPool.Despawn(gameObject);
    }

    private void OverrideExplosionDamage(GameObject spell)
    {
        RuntimeAttribute bd = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageRadish);
        // The spawned explosion's damage is replaced by the modified value of
        // StaticDataPkAttribute.DamageRadish at the moment of the explosion.
        spell.GetComponent<Explosion>().OverrideDamage(bd.GetModifiedValue());
    }
}
