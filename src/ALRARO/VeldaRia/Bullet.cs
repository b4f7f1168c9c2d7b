/*
 * Drives a pooled projectile. OnSpawn resets its lifetime, hit state and trail, and sets a despawn
 * box from the stage bound. Then every FixedUpdate applies the optional motor, overlaps the hit
 * box against targets once spawn protection ends, and ends the bullet if it leaves the box or
 * outlives its limit. A hit on an allowed surface applies the carried buff, damage and knockback,
 * and can end the bullet, and being hurt can end it too. Every ending goes through Over, which
 * guards against running twice, stops physics and the trail, plays end effects on request, runs
 * CreateLogicOnHit and despawns the object.
 */
using System;
using System.Linq;
using AK.Wwise;
using Global;
using Lean.Pool;
using UnityEngine;
using UnityEngine.Serialization;
using Event = AK.Wwise.Event;

namespace ALRARO.VeldaRia
{
    public class Bullet : MonoBehaviour, IPoolable
    {
        // 一些设置关于 bullet 的 override：
        public enum KnockBackDirTypeEnum
        {
            ByVelocity,
            ByRelativeDir
        }

        /// <summary>
        /// Read only in Awake, where it is passed to the hit component, so changing it on a live
        /// pooled instance has no effect.
        /// </summary>
        public ActorType[] HitActorType = { ActorType.Static, ActorType.Enemy, ActorType.Hlb };
        public BoxSurfaceType[] CheckBoxSurfaceType = { BoxSurfaceType.Metal, BoxSurfaceType.Wood, BoxSurfaceType.Flesh, BoxSurfaceType.Ground };
        public DamageType DamageType;
        public bool BreakOnHit;
        public bool BreakOnHitIgnoreAir;
        public bool BreakOnHurt = true; // Hurt 发生时销毁 
        public bool DespawnOnOutOfBound = true;
        [SerializeField] protected float KnockBackForce = 5f;

        [FormerlySerializedAs("MaxLifeTimeJitter")]
        public float DefaultMaxLifeTimeJitter;


        [FormerlySerializedAs("MaxLifeTime")]
        public float DefaultMaxLifeTime = 5f;

        /// <summary>
        /// Replaced in each OnSpawn by DefaultMaxLifeTime plus a random jitter in
        /// [-DefaultMaxLifeTimeJitter, DefaultMaxLifeTimeJitter]; e.g. 5 with jitter 0.5 gives a
        /// value between 4.5 and 5.5.
        /// </summary>
        private float _maxLifeTime = 100f; // 用于动态修改当前帧上限

        public int HitDamage = 1000;


        [SerializeField] private bool EnableMotor;


        [SerializeField] private bool MotorDirectionUseRight;

        [FormerlySerializedAs("MoveAcc")] [SerializeField]
        private float MotorAcc;


        [FormerlySerializedAs("MotorSpeedRestrict")] [FormerlySerializedAs("MaxSpeed")] [SerializeField]
        private float TargetMotorSpeed;

        /// <summary>
        /// 是否使用表现为速度的方向而不是第一参数指定的方向（用于子弹的创造逻辑形成更自然的效果）
        /// </summary>
        public bool UseVelocityAsCreateLogicDir = true;

        public VfxPtrSO StartVfx;

        public Event StartSfx;


        public VfxPtrSO TrailVfx;

        public Transform TrailSocket;
        private VfxObject _trailVfxObj;

        public VfxPtrSO EndVfx;

        public Transform EndVfxSocket;


        public Event EndSfx;


        public event Action OnBulletSpawn;
        public delegate void OnBulletOverFunc();
        public event OnBulletOverFunc OnBulletOver;
        public event Action<HitHurtEventData> OnHurt;

        [Header("命中时添加的 buff")] public StaticDataBuff CarriedBuff;


        // 所有创造子机关的列表
        public CreateLogic[] CreateLogicOnHit;
        public KnockBackDirTypeEnum KnockBackDirType;

        /// <summary>
        /// 处于这个时间内时免疫一切碰撞事件
        /// </summary>
        public float SpawnProtectTime;

        /// <summary>
        /// Like HitActorType, this is applied to the hit component only once, in Awake.
        /// </summary>
        public float MinHitIntervalForEachActor = 0.2f;



        private ActorComponentBase _acBase;
        private ActorComponentMovement _acMovement;
        private ActorComponentCreatable _acCreatable;
        private ActorComponentHit _acHit;
        private ActorComponentHurt _acHurt;

        private float _currentLifeTime;
        public float CurrentLifeTime => _currentLifeTime;

        // 超出边界销毁相关
        private Vector2 _horizontalBoundary = new Vector2(-100f, 100f);
        private Vector2 _verticalBoundary = new Vector2(-100f, 100f);

        private Rigidbody2D _rigid;

        private float _damageMultiplier = 1; // 当发射者不是 HLB 时用于衰减伤害


        /// <summary>
        /// Set only near the end of Over and cleared in OnSpawn; it halts FixedUpdate and turns
        /// repeated Over calls into no-ops.
        /// </summary>
        private bool _over;

        public bool IsOver() => _over;

        private void Awake()
        {
            // The base, movement, hit and creatable components and the Rigidbody2D are used below
            // without null checks; only the hurt component is treated as optional.
            _acBase = GetComponent<ActorComponentBase>();

            _acMovement = GetComponent<ActorComponentMovement>();
            _acMovement.OnGetBounded += OnGetBounded;

            _acHit = GetComponent<ActorComponentHit>();
            _acHit.SetTargetActorType(HitActorType);
            _acHit.SetIgnoreOwnerIfExist(true);

            _acHit.SetMinHitIntervalForEachActor(MinHitIntervalForEachActor);

            _acHurt = GetComponent<ActorComponentHurt>();
            if (_acHurt)
            {
                _acHurt.OnGetHurt += OnGetHurt;
            }


            _acCreatable = GetComponent<ActorComponentCreatable>();
            _acCreatable.OnCreateFinish += OnCreateFinish;

            _rigid = GetComponent<Rigidbody2D>();
            _rigid.simulated = true;

            _acBase.Model.gameObject.SetActive(true);
        }

        private void OnCreateFinish(Vector2 dir, float speed)
        {
            if (_acCreatable.Owner.GetComponent<HuangLaoBing>() != null)
            {
                _damageMultiplier = 1;
            }
        }


        private void OnGetBounded()
        {
        }

        /// <param name="self">子弹的 hitBox</param>
        /// <param name="other">命中对象的 hurtBox</param>
        private void HitCallback(HitBox self, HurtBox other)
        {
            // 命中物体的表面需要在允许的范围内
            if (!CheckBoxSurfaceType.Contains(other.BoxSurfaceType))
            {
                return;
            }

            // A target whose hurt component ignores hurt does not break the bullet, but it still
            // reaches the buff and damage steps below.
            if (BreakOnHit && !other.AcHurt.IgnoreHurt)
            {
                // This only matters when Air is listed in CheckBoxSurfaceType, since every other
                // surface outside that list was already filtered out above.
                if (BreakOnHitIgnoreAir)
                {
                    if (other.BoxSurfaceType != BoxSurfaceType.Air)
                    {
                        Over(true);
                    }
                }
                else
                {
                    // Over despawns the bullet and runs its create logic at once, yet this
                    // callback goes on to apply the buff and damage for this same hit.
                    Over(true);
                }
            }

            if (CarriedBuff && other.ReceiveDamage)
            {
                var buff = other.AcHurt.GetComponent<ActorComponentBuff>();
                buff.AddBuff(CarriedBuff);
            }


            // The cast truncates toward zero. A result of 0 or less skips the hurt call, while the
            // buff above has already been added.
            int dmg = (int)(HitDamage * _damageMultiplier);
            Vector2 knockBack;
            switch (KnockBackDirType)
            {
                case KnockBackDirTypeEnum.ByVelocity:
                    // Scales the full velocity, so knockback grows with speed: velocity (3, 4)
                    // with force 5 gives (15, 20).
                    knockBack = KnockBackForce * _acMovement.Velocity;
                    break;
                case KnockBackDirTypeEnum.ByRelativeDir:
                    // Direction from this bullet's effect socket to the target's, normalized, so
                    // only KnockBackForce sets the magnitude.
                    Vector3 dir = other.AcHurt.AcBase.EffectSocket.position - self.AcHit.AcBase.EffectSocket.position;
                    dir.Normalize();
                    knockBack = KnockBackForce * dir;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (dmg > 0)
            {
                var eventData = HitHurtEventData.Create(self)
                    .SetContact(other.AcHurt.AcBase.EffectSocket.position, knockBack)
                    .SetDamage(dmg, DamageType);
                other.GetHurt(eventData);
            }
        }

        private void OnGetHurt(HitHurtEventData eventData)
        {
            // Hurt events during spawn protection are dropped entirely, so neither OnHurt nor
            // BreakOnHurt applies.
            if (_currentLifeTime < SpawnProtectTime)
            {
                return;
            }

            OnHurt?.Invoke(eventData);
            if (BreakOnHurt)
            {
                Over(true);
            }
        }

        private void FixedUpdate()
        {
            // 超出相机边界消失
            if (DespawnOnOutOfBound)
            {
                // The box is the stage bound padded in OnSpawn. Leaving it calls Over(false), so
                // no end effects play, but CreateLogicOnHit still runs.
                Vector2 pos = _acMovement.Position;
                if (pos.x > _horizontalBoundary.y ||
                    pos.x < _horizontalBoundary.x ||
                    pos.y > _verticalBoundary.y ||
                    pos.y < _verticalBoundary.x
                )
                {
                    Over(false);
                }
            }

            // Also covers the out-of-bounds call just above, so a bullet ended there does not
            // move, hit or age this step.
            if (_over) // Over 调用后立刻停下
            {
                return;
            }

            if (EnableMotor)
            {
                Vector2 motorDir;
                if (MotorDirectionUseRight)
                {
                    motorDir = transform.right;
                }
                else
                {
                    // A zero velocity normalizes to zero, which makes the target velocity zero, so
                    // in this mode the motor cannot start a stopped bullet.
                    motorDir = _acMovement.Velocity.normalized;
                }

                Vector2 tarVelocity = TargetMotorSpeed * motorDir;

                Vector2 selfMoveVelocity = _acMovement.Velocity;
                // Steps the velocity toward the target by at most LocalFixedDeltaTime × MotorAcc;
                // e.g. velocity (2, 0), target (6, 0), MotorAcc 10 and a step of 0.02 give (2.2,
                // 0).
                selfMoveVelocity = Vector2.MoveTowards(selfMoveVelocity, tarVelocity,
                    _acBase.LocalFixedDeltaTime * MotorAcc);
                _acMovement.SetVelocity(selfMoveVelocity);
            }


            if (_currentLifeTime >= SpawnProtectTime)
            {
                _acHit.Overlap(HitCallback);
            }

            // Checked before the increment, so the bullet ends on the first step where its
            // lifetime already exceeds the limit, after that step's hit check.
            if (_currentLifeTime > _maxLifeTime)
            {
                Over(true);
                return;
            }

            // Ages on WbtTree.GeneralFixedDeltaTime, a different clock from the motor's
            // LocalFixedDeltaTime.
            _currentLifeTime += WbtTree.GeneralFixedDeltaTime;
        }

        private void Over(bool playFx)
        {
            if (_over)
            {
                return;
            }
            // Physics and the model are switched off here and back on at the end of OnSpawn.
            _rigid.simulated = false;
            _acBase.Model.gameObject.SetActive(false);
            if (_trailVfxObj)
            {
                _trailVfxObj.ResetFollow();
                _trailVfxObj.StopAll();
                _trailVfxObj = null;
            }
            // Raised before _over is set, so listeners still see IsOver() return false.
            OnBulletOver?.Invoke();
            _over = true;
            _acHit.EnableHit = false;
            if (playFx)
            {
                if (EndVfx)
                {
                    Vector3 spawnPos = EndVfxSocket ? EndVfxSocket.position : transform.position;
                    VfxManager.SpawnEffect(EndVfx, spawnPos, Quaternion.identity, null);
                }

                if (EndSfx.IsValid())
                {
                    HyAudio.PostEvent(EndSfx, gameObject);
                }
            }


            // Every CreateLogicOnHit entry runs on each ending, including out-of-bounds and
            // ForceOver, from the bullet's position. The direction is the normalized velocity, or
            // up when the velocity is zero or UseVelocityAsCreateLogicDir is off.
            Vector2 defaultDir = Vector2.up;
            foreach (var t in CreateLogicOnHit)
            {
                Vector2 velDir;
                if (UseVelocityAsCreateLogicDir)
                {
                    velDir = _acMovement.Velocity.normalized;
                    if (velDir.magnitude == 0)
                    {
                        velDir = defaultDir;
                    }
                }
                else
                {
                    velDir = defaultDir;
                }

                t.Run(_acBase, transform.position, velDir, null, null);
            }

            AlraroPool.Despawn(gameObject);
        }

        public void OnSpawn()
        {
            _currentLifeTime = 0f;
            _acHit.EnableHit = true;
            // Clearing the ignore list lets targets hit in a previous pooled life be hit again.
            _acHit.ClearIgnoreHurtList();

            var trailSpawnTm = TrailSocket ? TrailSocket : transform;
            Vector3 pos = trailSpawnTm.position;
            if (TrailVfx)
            {
                _trailVfxObj = VfxManager.SpawnEffect(TrailVfx, pos, Quaternion.identity, null);
                _trailVfxObj.SetupFollow(pos, Quaternion.identity, trailSpawnTm, true);
            }

            if (StartVfx)
            {
                VfxManager.SpawnEffect(StartVfx, transform.position, Quaternion.identity, null);
            }

            if (StartSfx.IsValid())
            {
                HyAudio.PostEvent(StartSfx, gameObject);
            }

            var stageBound = BattleLogic.Instance.CurrentStageBound;

            // The stage bound is padded by 5 units on each side: x from -20 to 20 gives a despawn
            // range of -25 to 25.
            _horizontalBoundary = new Vector2(stageBound.min.x, stageBound.max.x);
            _verticalBoundary = new Vector2(stageBound.min.y, stageBound.max.y);

            _horizontalBoundary.x -= 5f;
            _horizontalBoundary.y += 5f;
            _verticalBoundary.x -= 5f;
            _verticalBoundary.y += 5f;


            _over = false;
            // This overwrites any earlier OverrideMaxLifeTime, so overrides must come after
            // spawning.
            _maxLifeTime = DefaultMaxLifeTime + UnityEngine.Random.Range(-DefaultMaxLifeTimeJitter, DefaultMaxLifeTimeJitter);
            OnBulletSpawn?.Invoke();

            _rigid.simulated = true;
            _acBase.Model.gameObject.SetActive(true);
        }

        public void OverrideMaxLifeTime(float maxLifeTime)
        {
            // Replaces the limit for the current life only; the next OnSpawn rolls a new one.
            _maxLifeTime = maxLifeTime;
        }

        public void OnDespawn()
        {
        }

        public void ForceOver()
        {
            Over(true);
        }
    }
}
