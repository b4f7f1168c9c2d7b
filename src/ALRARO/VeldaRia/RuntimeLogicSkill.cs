/*
 * Base asset for a skill's runtime behaviour. Acquire binds the owner and the static data and then
 * lets the subclass set itself up; Dispose lets the subclass tear down. The owner calls
 * UpdateCdTimer each frame and StartCd after Activate. The cooldown length is the data's
 * DefaultCd, scaled by a multiplier chosen from the slot assigned through SetSkillSlot.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public abstract class RuntimeLogicSkill : ScriptableObject
    {
        public enum MutexTypeEnum
        {
            //没有互斥
            None,
            
            //身体互斥
            Body,
            
            //武器互斥
            Weapon
        }
        
        private StaticDataSkill _data;

        protected HuangLaoBing Hlb;

        public MutexTypeEnum MutexType;
            
        public GetKeyTypeEnum GetKeyType;

        private HlbHandleSkill.SkillSlot _currentSkillSlot;
        
        
        public StaticDataSkill Data => _data;

        public float CdTimer { get; set; }

        public HlbHandleSkill.SkillSlot CurrentSkillSlot => _currentSkillSlot;

        //可以混用动作打连招。不需要切入硬直
        public bool RunInStunState;

        /// <summary>
        /// Hlb and Data are assigned before OnAcquire so the subclass can already use them there.
        /// </summary>
        public void Acquire(HuangLaoBing hlb, StaticDataSkill data)
        {
            Hlb = hlb;
            _data = data;
            OnAcquire();
        }

        protected abstract void OnAcquire();

        public void Dispose()
        {
            OnWashOff();
        }

        protected abstract void OnWashOff();

        public abstract bool OnConditionCheck();

        public abstract void Activate();

        public abstract void Tick(float deltaTime);

        public virtual bool FixFace()
        {
            return false;
        }

        /// <summary>
        /// Counts down and stops at zero; a negative timer is reset straight to zero.
        /// </summary>
        public void UpdateCdTimer(float deltaTime)
        {
            if (CdTimer > 0)
            {
                CdTimer -= deltaTime;
                CdTimer = Mathf.Max(CdTimer, 0);
            }
            else
            {
                CdTimer = 0;
            }
        }

        public void SetSkillSlot(HlbHandleSkill.SkillSlot skillSlot)
        {
            _currentSkillSlot = skillSlot;
        }

        //Activate 之后立即调用这个方法开始计时
        public void StartCd()
        {
            CdTimer = GetModifiedCd();
        }

        /// <summary>
        /// Reads the multiplier at call time. Example: DefaultCd 4 in the Primary slot with
        /// PrimaryCdMultiplier 0.5 gives 2. Slots other than Primary and Secondary keep the
        /// unscaled value.
        /// </summary>
        private float GetModifiedCd()
        {
            float modifiedCd = Data.DefaultCd;
            if (_currentSkillSlot == HlbHandleSkill.SkillSlot.Primary)
            {
                modifiedCd *= Hlb.HandleSkill.PrimaryCdMultiplier();
            }

            if (_currentSkillSlot == HlbHandleSkill.SkillSlot.Secondary)
            {
                modifiedCd *= Hlb.HandleSkill.SpecialCdMultiplier();
            }

            return modifiedCd;
        }
        
        /// <summary>
        /// Example: CdTimer 1 with a modified cooldown of 2 gives 0.5. A cooldown of zero or less
        /// returns 0 instead of dividing.
        /// </summary>
        public float GetNormalizedCdTimer01()
        {
            float modifiedCd = GetModifiedCd();
            if (modifiedCd > 0)
            {
                return CdTimer / modifiedCd;
            }
            else
            {
                return 0;
            }
        }

        public abstract bool CanAim();

        public abstract bool IsRunning();

        public abstract void GetStun();

        public abstract bool IgnoreHurt();
    }
}
