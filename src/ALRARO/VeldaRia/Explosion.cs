/*
 * A pooled area hit that, from OnSpawn on, overlaps its hit box against targets on each fixed step
 * for a set number of steps and then despawns itself. OnSpawn restores the default damage, radius
 * and force, spawns the visual effect sized to the radius and clears the hit ignore list. The
 * Override methods and SetFollow change or use what OnSpawn set, so they belong after it. Each hit
 * adds the carried buff, then builds damage and knockback, records the hit for OnHit listeners and
 * hurts the target.
 */
using System.Collections.Generic;
using System.Linq;
using AK.Wwise;
using Global;
using Lean.Pool;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using WheelzitProject;
using Event = AK.Wwise.Event;

namespace ALRARO.VeldaRia
{
    /// <summary>
    /// 炸弹：会在生成后持续检测指定时间内的所有生命体并且做出碰撞时的行为, 范围衰减伤害
    /// </summary>
    public class Explosion : MonoBehaviour, IPoolable
    {
        /// <summary>
        /// 命中的敌人中最新的那个
        /// </summary>
        public ActorComponentBase HitActor { get; private set; }
        /// <summary>
        /// Set on each damaging hit just before OnHit fires, so OnHit listeners can read it
        /// together with HitActor.
        /// </summary>
        public HitHurtEventData HitEventData { get; private set; }

        public bool IgnoreHlb;
        public bool CheckEnemySpell = true;
        public float DamageMulForHlb = 1f;
        
        public StaticDataBuff CarriedBuff;
        public DamageType DamageType;

        [FormerlySerializedAs("Radius")]
        
        [Header("Numeric: ")]
        public float DefaultRadius;
        public int ExtraLifeTimeFrame;
        
        public int DefaultDamage;
        
        /// <summary>
        /// 内部判定点范围：若角色在其中，则以子弹中心向目标中心点为方向击飞，否则以子弹原本朝向作为击飞方向
        /// </summary>
        public float InnerRadius = 0.25f;

        [FormerlySerializedAs("Force")] public float DefaultForce;
        
        [Header("Vfx & Sfx: ")]
        public VfxPtrSO Vfx;
        public Event Sfx;

        [Header("Events")]
        public UnityEvent OnExplosionSpawn;
        [FormerlySerializedAs("OnAddBuff")] public UnityEvent OnHit;


        private int _frameCounter;
        private VfxObject _vo;
        private Transform _follow;
        private int _damage;
        private float _radius;
        private float _force;

        private ActorComponentHurt _acHurt;
        private ActorComponentHit _acHit;
        private ActorComponentCreatable _acCreatable;

        private void Awake()
        {
            _acCreatable = GetComponent<ActorComponentCreatable>();
            _acCreatable.OnCreateFinish += OnCreateFinish;

            _acHit = GetComponent<ActorComponentHit>();
            var targetTypes = new List<ActorType>()
            {
                ActorType.Hlb,
                ActorType.Enemy,
                ActorType.Collectable,
                ActorType.Prop,
                ActorType.HlbSpell
            };
            // Read only in Awake, so toggling it on a live instance does not change the targets.
            if (CheckEnemySpell)
            {
                targetTypes.Add(ActorType.EnemySpell);
            }
            _acHit.SetTargetActorType(targetTypes.ToArray());
            _acHit.SetIgnoreOwnerIfExist(true);
        }

        private void FixedUpdate()
        {
            if (!WbtTree.IsGeneralScaleNotZero())
            {
                return;
            }

            // OnSpawn starts the counter at -1, so overlaps run for ExtraLifeTimeFrame + 1 steps;
            // e.g. 2 gives overlaps at counts -1, 0 and 1 and the despawn at 2. Steps skipped
            // while the general time scale is zero do not count.
            if (_frameCounter == ExtraLifeTimeFrame)
            {
                AlraroPool.Despawn(gameObject, 0);
                return;
            }

            if (_follow)
            {
                transform.position = _follow.position;
            }


            // The ignore list is kept across steps and is only cleared in OnSpawn.
            _acHit.Overlap(HitCallback, clearIgnoreHurtList: false);

            _frameCounter++;
        }
        
        private void OnCreateFinish(Vector2 velDir, float velMag)
        {
            
        }

        private void HitCallback(HitBox hitBox, HurtBox hurtBox)
        {
            if (IgnoreHlb && hurtBox.ActorType == ActorType.Hlb)
            {
                return;
            }

            if (hurtBox.AcHurt.IgnoreHurt)
            {
                return;
            }

            // The buff is applied before the damage check, so an explosion with zero damage can
            // still apply buffs.
            if (CarriedBuff && hurtBox.ReceiveDamage)
            {
                var buff = hurtBox.AcHurt.GetComponent<ActorComponentBuff>();

                if (buff)
                {
                    buff.AddBuff(CarriedBuff);
                }
            }

            if (_damage <= 0) return;

            {
                Vector3 targetCenter = hurtBox.transform.position;
                Vector2 fromMeToTarget = targetCenter - transform.position;
                // Targets within InnerRadius of the centre are pushed along transform.right
                // instead.
                if (fromMeToTarget.magnitude < InnerRadius) // 在中点附近有非常大的方向扰动
                {
                    fromMeToTarget = transform.right;
                }
                else
                {
                    fromMeToTarget = fromMeToTarget.normalized;
                }

                int damage = _damage;
                if (hurtBox.ActorType == ActorType.Hlb)
                {
                    // Truncates toward zero: 15 with DamageMulForHlb 0.5 becomes 7.
                    damage = (int)(damage * DamageMulForHlb);
                }

                // The knockback magnitude equals _force, since the direction is unit length in
                // both branches above.
                HitEventData = HitHurtEventData.Create(_acHit.GetMainHitBox())
                    .SetDamage(damage, DamageType)
                    .SetContact(targetCenter, fromMeToTarget * _force);

                if(gameObject.TryGetComponent(out WithExtraNp extraNpSpawner))
                {
                    HitEventData.SetExtraNp(extraNpSpawner.Value);
                }
                    
                // Set before OnHit so listeners see this target. Nothing here clears it, so once
                // the explosion ends it still holds the last one hit.
                HitActor = hurtBox.AcHurt.AcBase;
                OnHit?.Invoke();
                hurtBox.GetHurt(HitEventData);
            }
        }

        public void SetFollow(Transform follow)
        {
            _follow = follow;
            // Needs _vo, which exists only after OnSpawn.
            _vo.SetupFollow(transform.position, Quaternion.identity, _follow, true);
        }

        private void ApplyRadius()
        {
            Transform tmr = transform;

            // The scale is the diameter: a radius of 1.5 gives a uniform scale of 3 on both the
            // effect and this object.
            _vo.transform.localScale = Vector3.one * _radius * 2;
            tmr.localScale = Vector3.one * _radius * 2;
        }

        public void OnSpawn()
        {
            Transform tmr = transform;
            
            _radius = DefaultRadius;
            // Restoring the defaults here discards overrides from a previous pooled life, so
            // Override calls must follow spawning.
            _damage = DefaultDamage;
            _force = DefaultForce;
            _follow = null;

            _vo = VfxManager.SpawnEffect(Vfx, tmr.position, Quaternion.identity, null);
            ApplyRadius();

            OnExplosionSpawn?.Invoke();
            HyAudio.PostEvent(Sfx, gameObject);
            _frameCounter = -1;
            _acHit.ClearIgnoreHurtList();
        }

        public void OnDespawn()
        {
        }

        public void OverrideDamage(int damage)
        {
            _damage = damage;
        }

        public void OverrideForce(float force)
        {
            _force = force;
        }

        public void OverrideRadius(float radius)
        {
            _radius = radius;
            ApplyRadius();
        }
    }
}
