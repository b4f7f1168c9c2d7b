/*
 * Carries the data for one hit: damage and its type, critical flag, extra NP, contact point,
 * impact vector, knockback flag, the hit box, the hurt box and an HP component. Instances come
 * only from Create, which records the hit box as Invoker when one is given. The chained setters
 * then fill the remaining fields and return the same instance. Unset fields keep the defaults
 * declared at the bottom: knockback on, and Impact pointing up.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class HitHurtEventData
    {
        public DamageType DamageType { get; private set; }
        public int Damage { get; private set; }
        public void ModifyDamage(float damageMultiplier)
        {
            // The int cast truncates toward zero, so damage 15 with multiplier 1.5 gives 22.5 and
            // becomes 22.
            Damage = (int)(Damage * damageMultiplier);
        }
        public bool IsCritical { get; private set; }
        public int ExtraNp { get; private set; }
        // ———————————————— 命中情况 Section ————————————————
        // 命中位置
        public Vector2 ContactPoint { get; private set; }
        /// <summary>
        /// A private constructor means every instance is made through Create.
        /// </summary>
        private HitHurtEventData() { }
        /// <summary> 默认设定由命中盒传来 </summary>
        public static HitHurtEventData Create(HitBox hitBox = null)
        {
            // With no hit box, Invoker stays null.
            if (hitBox != null)
            {
                return new HitHurtEventData()
                {
                    Invoker = hitBox,
                };
            }
            else
            {
                return new HitHurtEventData();
            }
        }
        /// <summary>
        /// Unlike the other setters this returns nothing, so it cannot sit inside a setter chain.
        /// </summary>
        public void SetAcHp(ActorComponentHp acHp)
        {
            AcHp = acHp;
        }
        public HitHurtEventData SetReceiver(HurtBox hurtBox)
        {
            Receiver = hurtBox;
            return this;
        }
        public HitHurtEventData SetContact(Vector2 contactPoint,Vector2 impactMomentum)
        {
            this.ContactPoint = contactPoint;
            this.Impact = impactMomentum;
            return this;
        }
        /// <summary>
        /// Omitting the type resets it to DamageType.Default and overwrites any type set earlier.
        /// </summary>
        public HitHurtEventData SetDamage(int damage,DamageType damageType = DamageType.Default)
        {
            this.Damage = damage;
            this.DamageType = damageType;
            return this;
        }
        public HitHurtEventData SetCritical(bool b)
        {
            this.IsCritical = b;
            return this;
        }
        public HitHurtEventData SetExtraNp(int extraNp)
        {
            ExtraNp = extraNp;
            return this;
        }
        public HitHurtEventData SetIsKnockBackHit(bool b)
        {
            this.IsKnockBackHit = b;
            return this;
        }
        /// <summary> 命中盒 </summary>
        public HitBox Invoker { get; private set; }
        /// <summary> 受击盒 </summary>
        public HurtBox Receiver { get; private set; }
        public ActorComponentHp AcHp { get; private set; }
        /// <summary>
        /// Hits count as knockback unless SetIsKnockBackHit(false) is called.
        /// </summary>
        public bool IsKnockBackHit { get; private set; } = true;
        public Vector2 Impact { get; private set; } = Vector2.up;
    }
}
