/*
 * A pooled projectile that sweeps a raycast each physics step from where it was to where it is,
 * and turns each contact into a hurt event whose damage scales with flight speed. It then breaks
 * or sticks, depending on the surface it hit. A small state machine drives it: IgnoreHlb skips the
 * shooter's own hurt boxes until all of them are far enough away, Active hits everything, and
 * WaitTrailDisappear keeps it frozen and hidden until it despawns. OnSpawn resets state for each
 * reuse. Initialize sets the shooter, the critical flag and the perk system, which FixedUpdate and
 * the hit handler read, so it must run before the first physics step.
 */
using EvroVel.Tool;
using JetBrains.Annotations;
using Lean.Pool;
using System;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    /// <summary>
    /// Awake also fetches ActorComponentBase, ActorComponentHit and ActorComponentCreatable and
    /// subscribes to them without null checks, so the prefab must carry those as well.
    /// </summary>
    [RequireComponent(typeof(ActorComponentHurt))]
    [RequireComponent(typeof(ActorComponentMovement))]
    public class Arrow : MonoBehaviour, IPoolable
    {
        /// <summary>
        /// Its position is where the attach and broken effects spawn.
        /// </summary>
        [SerializeField] private Transform Presentation;
        /// <summary>
        /// Contact point used only for hits on collectables; other hits use the ray hit point.
        /// </summary>
        [SerializeField] private Transform ArrowHead;
        /// <summary>
        /// Hidden by Stop and shown again by OnSpawn.
        /// </summary>
        public GameObject ArrowRendererGo;
        [Header("Hit 时的 Create Logic:")]
        public CreateLogic CreateLogicOnHit;
        /// <summary>
        /// Run only when SetHuangExplosion(true) was called, and with no null check.
        /// </summary>
        public CreateLogic CreateLogicHuangExplosion;
        public const float Gravity = -15f;


        [Header("Vfx")]
        public VfxPtrSO TrailVfx;
        public VfxPtrSO AttachArrowVfx;
        public VfxPtrSO BrokenArrowVfx;

        /// <summary>
        /// Seconds spent in IgnoreHlb or Active; once past MAX_LIFE_TIME the arrow stops even if it
        /// hit nothing.
        /// </summary>
        private float _lifeTime = 0;

        /// <summary>
        /// Value of WbtTree.GeneralTimeSinceLoad when Stop ran.
        /// </summary>
        private float _stopTime = 0;
        /// <summary>
        /// Width passed to the swept raycast.
        /// </summary>
        private float RaycastWidth = 0.2f;

        /// <summary>
        /// Seconds between Stop and Despawn, measured on time since load.
        /// </summary>
        private const float WAIT_TRAIL_DISAPPEAR_TIME = 0.5f;

        /// <summary>
        /// IgnoreHlb ends only once every shooter hurt box is at least this far away.
        /// </summary>
        private const float IGNORE_HLB_DISTANCE = 2f;

        private const float MAX_LIFE_TIME = 10f;

        /// <summary>
        /// Scales the velocity into the knockback vector: a velocity of (10, 0) gives (50, 0).
        /// </summary>
        [SerializeField] private float KnockBackForce = 5f;

        [Header("Damage")]
        public float DamageNeverLessThan = 250f;
        public float MinChargeDamage = 600;
        public float MaxChargeDamage = 1100f;
        public DamageType DamageType = DamageType.WeaponPrimary;

        private HuangLaoBing _hlb;
        private PerkSystem _perkSystem;

        protected enum ArrowState
        {
            IgnoreHlb,
            Active,
            WaitTrailDisappear
        }

        protected ArrowState CurrentArrowState;

        /// <summary>
        /// Start of the next raycast sweep; FixedUpdate moves it to the current position after each
        /// sweep.
        /// </summary>
        [NonSerialized] private Vector2 _lastPos;
        private ActorComponentBase _acBase;
        private ActorComponentHit _acHit;
        private ActorComponentHurt _acHurt;
        private ActorComponentMovement _acMovement;
        private ActorComponentCreatable _acCreatable;

        /// <summary>
        /// Hurt boxes of the shooter, copied in Initialize and checked against IGNORE_HLB_DISTANCE.
        /// </summary>
        private HurtBox[] _hlbHurtBoxArr;

        private bool _critical;
        /// <summary>
        /// Sum of per-step displacement, reset by OnCreateFinish; it drives both the perk scale
        /// growth and the perk damage bonus.
        /// </summary>
        private float _totalMoveDistance;
        /// <summary>
        /// Base scale set by SetScale; perk growth is added on top of it rather than compounded.
        /// </summary>
        private float _startScale;
        private bool _huangExplosion;

        /// <summary>
        /// Speed range that CalculateDamageWithSpeed maps onto MinChargeDamage..MaxChargeDamage.
        /// </summary>
        public float MinDamageToSpeed { get; set; }
        public float MaxDamageToSpeed { get; set; }
        public float DamageMultiplier { get; set; } = 1;
        
        /// <summary>
        /// Arrows sharing this id ignore each other's hurt boxes.
        /// </summary>
        public Guid HitGroupId { get; set; }

        private void Awake()
        {
            _acBase = GetComponent<ActorComponentBase>();
            _acHit = GetComponent<ActorComponentHit>();
            _acHit.SetTargetActorType(ActorType.Hlb, ActorType.Enemy, ActorType.HlbSpell, ActorType.EnemySpell, ActorType.Static, ActorType.Collectable, ActorType.Prop);
            
            _acHurt = GetComponent<ActorComponentHurt>();
            // Anything that hurts the arrow breaks it; OnDestroy removes this handler.
            _acHurt.OnGetHurt += OnGetHurt;
            
            _acMovement = GetComponent<ActorComponentMovement>();
            
            _acCreatable = GetComponent<ActorComponentCreatable>();
            _acCreatable.OnCreateFinish += OnCreateFinish;
        }

        private void OnCreateFinish(Vector2 dir, float speed)
        {
            _totalMoveDistance = 0;
        }

        private void OnDestroy()
        {
            _acHurt.OnGetHurt -= OnGetHurt;
        }

        private void Despawn()
        {
            AlraroPool.Despawn(gameObject);
        }

        /// <summary>
        /// The state step comes first and the distance update after it, so each sweep covers
        /// exactly the path moved since the previous step. Lifetime grows only in IgnoreHlb and
        /// Active.
        /// </summary>
        private void FixedUpdate()
        {
            // Stop switches the state, so the switch below already takes the waiting branch this
            // step, and the state check keeps Stop from repeating.
            if (_lifeTime > MAX_LIFE_TIME && CurrentArrowState != ArrowState.WaitTrailDisappear)
            {
                Stop();
            }

            switch (CurrentArrowState)
            {
                case ArrowState.IgnoreHlb:
                    TryChangeToActive();
                    RaycastHurtBox();
                    _lifeTime += WbtTree.GeneralFixedDeltaTime;
                    break;
                case ArrowState.Active:
                    RaycastHurtBox();
                    _lifeTime += WbtTree.GeneralFixedDeltaTime;
                    break;
                case ArrowState.WaitTrailDisappear:
                    // Example: Stop at 12.0 s means despawn on the first step after 12.5 s.
                    if (WbtTree.GeneralTimeSinceLoad - _stopTime > WAIT_TRAIL_DISAPPEAR_TIME)
                    {
                        Despawn();
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var pos = (Vector2)transform.position;
            _totalMoveDistance += (pos - _lastPos).magnitude;
            _lastPos = pos;
            
            // Falling below y = 0 despawns the arrow in any state.
            if (pos.y < 0)
            {
                Despawn();
            }

            if (_perkSystem.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Bow_Xlhx, out var perkLogic))
            {
                var extraScale = perkLogic.GetValue("Scale");
                // Example: start scale 1, Scale 0.05, 20 units travelled gives 1 + 0.05 × 20 = 2.
                transform.localScale = Vector3.one * (_startScale + extraScale * _totalMoveDistance);
            }
        }

        /// <summary>
        /// Any one box closer than 2 units keeps IgnoreHlb; an empty array switches to Active at
        /// once.
        /// </summary>
        private void TryChangeToActive()
        {
            var isFar = true;
            foreach (var hurtBox in _hlbHurtBoxArr)
            {
                if (Vector2.Distance(hurtBox.transform.position, transform.position) < IGNORE_HLB_DISTANCE)
                {
                    isFar = false;
                }
            }

            if (isFar)
            {
                CurrentArrowState = ArrowState.Active;
            }
        }

        private void RaycastHurtBox()
        {
            // Sweeping from the previous to the current position finds boxes that lie between two
            // step positions.
            _acHit.Raycast(HandleRaycastResult, _lastPos, transform.position, RaycastWidth);
        }

        private void HandleRaycastResult([NotNull] HurtBox other, Vector2 hitPoint)
        {
            // The shooter's own boxes are skipped while the arrow is still near them.
            if (CurrentArrowState == ArrowState.IgnoreHlb && other.ActorType == ActorType.Hlb)
            {
                return;
            }

            if (CurrentArrowState == ArrowState.WaitTrailDisappear)
            {
                Debug.LogError("impossible!");
                return;
            }

            var arrow = other.AcHurt.GetComponent<Arrow>();
            if (arrow && arrow.HitGroupId == HitGroupId)
            {
                return;
            }

            var eventData = HitHurtEventData.Create(_acHit.GetMainHitBox());
            // Collectables get the raw velocity as force and no damage, and the arrow keeps flying
            // because Stop is not called.
            if (other.ActorType == ActorType.Collectable)
            {
                var knockbackForce = _acMovement.Velocity;
                eventData.SetContact(ArrowHead.position, knockbackForce);
                other.GetHurt(eventData);
                return;
            }

            if (_perkSystem.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Bow_Xlhx, out var perkLogic))
            {
                // Example: MaxDistance 30, Mul 0.01, 50 units travelled clamps to 30 and adds 0.3.
                var distance = Mathf.Clamp(_totalMoveDistance, 0f, perkLogic.GetValue("MaxDistance"));
                DamageMultiplier += perkLogic.GetValue("Mul") * distance;
            }

            // Example: base 850 with multiplier 1.3 gives (int)1105.0 = 1105.
            var damage = (int)(CalculateDamageWithSpeed(_acMovement.Velocity.magnitude) * DamageMultiplier);
            var forceOfKnockback = KnockBackForce * _acMovement.Velocity;

            // Metal breaks the arrow, while Ground, Wood and Flesh stick it to the box. Both paths
            // call Stop. Any other surface leaves the arrow flying, and the damage is still
            // applied below.
            switch (other.BoxSurfaceType)
            {
                case BoxSurfaceType.Metal:
                    RunCreateLogicOnHit();
                    Broken();
                    break;
                case BoxSurfaceType.Ground:
                    RunCreateLogicOnHit();
                    AttachToTransform(other);
                    break;
                case BoxSurfaceType.Wood:
                    RunCreateLogicOnHit();
                    AttachToTransform(other);
                    break;
                case BoxSurfaceType.Flesh:
                    RunCreateLogicOnHit();
                    AttachToTransform(other);
                    break;
            }

            // The crit scale starts at 1.2 and perks add to it: 1.2 + 0.3 on 1000 damage gives
            // 1500.
            if (_critical)
            {
                float scale = 1.2f;
                if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.Bow_Rhbdwms, out var scaleBonus))
                {
                    scale += scaleBonus.FloatValue;
                }

                if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Bow_Rhbdwmwmb, out var multiLogicValue))
                {
                    scale += multiLogicValue.GetValue("DamageScale");

                    // A 25% roll, made only against boxes that receive damage.
                    if (other.ReceiveDamage && RandomUtil.Check(.25f))
                    {
                        PerkSystem.Instance.TryGetPerkLogic<RlRestoreHlbHp>(StaticDataPkPerk.Bow_Rhbdwmwmb, out var restoreHlbHpLogic);

                        restoreHlbHpLogic.Execute();
                    }
                }

                damage = (int)(damage * scale);
            }

            eventData.SetContact(hitPoint, forceOfKnockback).SetDamage(damage, DamageType);

            if (_critical)
            {
                eventData.SetCritical(_critical);
            }

            other.GetHurt(eventData);
        }

        /// <summary>
        /// Called before Stop freezes the movement, so the velocity direction is still the flight
        /// direction.
        /// </summary>
        private void RunCreateLogicOnHit()
        {
            if (CreateLogicOnHit)
            {
                CreateLogicOnHit.Run(_acBase, transform.position, _acMovement.Velocity.normalized);
            }

            if (_huangExplosion)
            {
                CreateLogicHuangExplosion.Run(_acBase, transform.position, _acMovement.Velocity.normalized);
            }
        }

        private void OnGetHurt(HitHurtEventData eventData)
        {
            Broken();
        }

        /// <summary>
        /// The "arrow" freeze key is released in OnSpawn. Disabling the hurt boxes stops anything
        /// from hurting the arrow again.
        /// </summary>
        private void Stop()
        {
            CurrentArrowState = ArrowState.WaitTrailDisappear;
            _stopTime = WbtTree.GeneralTimeSinceLoad;
            ArrowRendererGo.SetActive(false);
            _acMovement.AcquireFrozen("arrow");
            _acHurt.EnableAllBoxes(false);
        }

        private void AttachToTransform(HurtBox hurtBox)
        {
            var pos = Presentation.position;
            // The effect's rotation is the flight angle: a velocity of (0, -5) gives -90 degrees.
            var angle = Mathf.Atan2(_acMovement.Velocity.y, _acMovement.Velocity.x) * Mathf.Rad2Deg;
            var rot = Quaternion.Euler(0, 0, angle);
            if (AttachArrowVfx)
            {
                // Parented to the hit box's transform so the stuck arrow moves with its target;
                // the current, possibly perk-grown, scale is copied.
                VfxManager.SpawnEffect(AttachArrowVfx, pos, rot, hurtBox.transform).transform.localScale = transform.localScale;
            }

            Stop();
        }

        private void Broken()
        {
            // Guards against a second effect or a timer restart when the arrow is hurt after it
            // has already stopped.
            if (CurrentArrowState == ArrowState.WaitTrailDisappear)
            {
                return;
            }

            if (BrokenArrowVfx)
            {
                VfxManager.SpawnEffect(BrokenArrowVfx, Presentation.position, Quaternion.identity);
            }

            Stop();
        }

        private int CalculateDamageWithSpeed(float speed)
        {
            var damage = Utility.Remap(speed, MinDamageToSpeed, MaxDamageToSpeed, MinChargeDamage, MaxChargeDamage);
            return Mathf.FloorToInt(damage < DamageNeverLessThan ? DamageNeverLessThan : damage);
        }

        /// <summary>
        /// Resets per-use state for pooled reuse. The velocity is zeroed, so the caller sets it
        /// afterwards. The Jsjd perk takes precedence over Sljd, and zero is set otherwise, so a
        /// previous use's time scale never carries over.
        /// </summary>
        public void OnSpawn()
        {
            _lifeTime = 0;
            CurrentArrowState = ArrowState.IgnoreHlb;
            _stopTime = 0;
            _acMovement.SetVelocity(Vector2.zero);
            ArrowRendererGo.SetActive(true);
            _acHurt.EnableAllBoxes(true);
            _acMovement.ReleaseFrozen("arrow");

            if (TrailVfx)
            {
                var pos = transform.position;
                VfxManager.SpawnEffect(TrailVfx, pos, Quaternion.identity)
                          .SetupFollow(pos, Quaternion.identity, transform);
            }

            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Bow_Jsjd, out var perkLogic))
            {
                _acBase.SetExtraLocalTimeScale(perkLogic.GetValue("ExtraTimeScale"));
            }
            else if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Bow_Sljd, out var perkLogic2))
            {
                _acBase.SetExtraLocalTimeScale(perkLogic2.GetValue("ExtraTimeScale"));
            }
            else
            {
                _acBase.SetExtraLocalTimeScale(0);
            }
        }

        public void OnDespawn()
        {
        }

        /// <summary>
        /// _perkSystem is set before the first RaycastHurtBox because the hit handler reads it. The
        /// first sweep starts 0.5 units behind the arrow along its velocity, catching boxes it
        /// already overlaps at spawn. With zero velocity the normalized vector is zero and the
        /// sweep has no length.
        /// </summary>
        public void Initialize(HuangLaoBing hlb, bool critical)
        {
            _hlb = hlb;
            _critical = critical;
            _hlbHurtBoxArr = _hlb.AcHurt.HurtBoxArr;
            _perkSystem = PerkSystem.Instance;
            var trans = transform;
            _lastPos = (Vector2)trans.position - _acMovement.Velocity.normalized * 0.5f;
            RaycastHurtBox();
            _lastPos = trans.position;
        }

        /// <summary>
        /// Sets both the base for perk growth and the current scale.
        /// </summary>
        public void SetScale(float scale)
        {
            _startScale = scale;
            transform.localScale = Vector3.one * scale;
        }

        public void SetHuangExplosion(bool huangExplosion)
        {
            _huangExplosion = huangExplosion;
        }
    }
}
