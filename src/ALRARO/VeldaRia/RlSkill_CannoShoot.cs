/*
 * Fires the current cannon weapon as a skill with three states: idle, a charge delay and a recoil
 * window. Activate moves State_Empty to State_DelayShoot, which ramps the cannon presentation
 * while a charge effect plays. ShootShell then spawns the shell, pushes the character backwards
 * and spends shells from the reloading buff. State_Recoil locks movement for RecoilDuration before
 * Over releases it. OnConditionCheck blocks use when too few shells remain and plays a throttled
 * dry-fire flame instead. OnAcquire must run first, since it caches the weapon, buff and state
 * machine that every other member relies on.
 */
using System;
using EvroVel;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;

namespace ALRARO.VeldaRia
{
    public class RlSkill_CannoShoot : RuntimeLogicSkill
    {
        #region 热值相关属性区
        
        /// <summary>
        /// Base charge time in seconds before the shell leaves; GetCurrentShootDelay scales it by
        /// the reload-speed perk. FormerlySerializedAs keeps values saved under the old field name.
        /// </summary>
        [FormerlySerializedAs("ShootDelay")]
        public float DefaultShootDelay = 0.5f;

        /// <summary>
        /// Base backward speed given to the character on firing, scaled in ShootShell by the perk's
        /// "Recoil" value.
        /// </summary>
        [FormerlySerializedAs("RecoilSpeed")]
        public float DefaultRecoilSpeed = 5f;

        public float RecoilDuration = 0.25f;

        /// <summary>
        /// Caps how far the presentation ratio ramps during the charge: at 1 the ramp reaches full
        /// scale, at 0.5 it stops halfway.
        /// </summary>
        [Range(0, 1)]
        public float PresentationMaxRatio01 = 1;

        /// <summary>
        /// Shells required and removed per shot; OnConditionCheck compares the buff's count against
        /// it.
        /// </summary>
        public int CostShellCount = 1;

        public float DefaultSpeed = 15f;
        
        public float CannonChargeVfxVisualLevel = 1f;
        
        public VfxPtrSO CannonChargeVfx;
        
        public CreateLogic DefaultCreateLogic;
        
        public CreateLogic FlameCreateLogic;

        public EventChannelSO EventChannelSO;

        /// <summary>
        /// Key passed to the speed-multiplier perk's GetValue when scaling shell speed.
        /// </summary>
        public string KeyForBuff = "Normal";
        
        #endregion
        
        
        private StateMachine<RlSkill_CannoShoot> _stateMachine;
        private ActorComponentWeaponCommon _acWeaponCommon;
        private WeaponCannon _weaponCannon;
        private RlWeaponCannonReloading _weaponCannonReloadingBuff;
        
        /// <summary>
        /// Counts down in Tick; while it is positive, failed condition checks skip the dry-fire
        /// feedback, so with FlameInterval 0.4 repeated attempts on an empty cannon show it at most
        /// once per 0.4 seconds.
        /// </summary>
        private float _flameTimer;
        private const float FlameInterval = 0.4f;
        
        protected override void OnAcquire()
        {
            // The weapon is captured once here; later weapon changes are not picked up by this
            // skill instance.
            _acWeaponCommon = Hlb.HandleWeapon.CurrentWeaponCommon;
            _weaponCannon = _acWeaponCommon.GetComponent<WeaponCannon>();
            
            _stateMachine = new StateMachine<RlSkill_CannoShoot>(this);
            _stateMachine.AddState<State_Empty>();
            _stateMachine.AddState<State_DelayShoot>();
            _stateMachine.AddState<State_Recoil>();
            // Start idle so that Activate's State_Empty check passes on first use.
            _stateMachine.ChangeState<State_Empty>();

            // The buff logic is fetched once; its CurrentShellCount is both the gate in
            // OnConditionCheck and the value ShootShell decrements.
            Hlb.AcBuff.TryGetBuffLogic(StaticDataPkBuff.CannonShellReloading, out _weaponCannonReloadingBuff);
        }
        
        protected override void OnWashOff()
        {
            // Releases the abilities State_Recoil locks, so removing the skill mid-recoil does not
            // leave the character stuck.
            Over();
        }
        
        public override bool OnConditionCheck()
        {
            // Example: with CostShellCount 1 and 0 shells the check fails, and the flame plays
            // only if the throttle timer has run out.
            if (_weaponCannonReloadingBuff.CurrentShellCount < CostShellCount)
            {
                if (_flameTimer <= 0)
                {
                    _flameTimer = FlameInterval;
                    _weaponCannon.Presentation.FakeRecoil();
                    
                    BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_empty_cannon");
                    
                    var spawnSocketTransform = _weaponCannon.SpawnSocket;
                    var position2D = (Vector2)spawnSocketTransform.position;
                    var dir2D = (Vector2)spawnSocketTransform.right;
                    
                    // The dry fire uses the same muzzle origin and right-axis direction as a real
                    // shot.
                    FlameCreateLogic.Run(Hlb.AcBase, position2D, dir2D);
                }
                return false;
            }
            return true;
        }

        public override void Activate()
        {
            // Activation is ignored while charging or recoiling, so one press cannot queue a
            // second shot.
            if (!_stateMachine.IsState<State_Empty>()) return;
            
            _stateMachine.ChangeState<State_DelayShoot>();
        }

        public override void Tick(float deltaTime)
        {
            // The throttle runs down on every tick, whatever the state.
            if (_flameTimer > 0)
            {
                _flameTimer -= deltaTime;
            }

            _stateMachine.Tick(deltaTime);
        }
        
        #region 状态

        private class State_Empty : State<RlSkill_CannoShoot>
        {
            public override void Enter()
            {
            }

            public override void Exit()
            {
            }

            public override void Tick(float deltaTime)
            {
            }
        }
        
        private class State_DelayShoot : State<RlSkill_CannoShoot>
        {
            private float _timer;

            private VfxObject _vfx;
            
            public override void Enter()
            {
                // The timer starts at the perk-adjusted delay; for example, 0.5 with a perk value
                // of 0.8 gives 0.4 seconds.
                _timer = Context.GetCurrentShootDelay();
                // The charge effect is parented to the spawn socket, so it follows the muzzle as
                // the weapon aims.
                _vfx = VfxManager.SpawnEffect(Context.CannonChargeVfx, Context._weaponCannon.SpawnSocket.position,
                    Quaternion.identity, Context._weaponCannon.SpawnSocket);
                _vfx.ApplyVisualLevel(Context.CannonChargeVfxVisualLevel);
            }

            public override void Exit()
            {
                // Resets the presentation ratio however the charge ends.
                Context._weaponCannon.Presentation.Ratio01 = 0;
            }

            public override void Tick(float deltaTime)
            {
                // 0->1
                var progress = 1 - _timer / Context.GetCurrentShootDelay();
                // Progress is computed before the timer drops, so the first tick shows 0. With a
                // 0.4 delay, after 0.2 seconds progress is 0.5 and the ratio is 0.5 ×
                // PresentationMaxRatio01. The delay is re-read on each tick, so a perk change
                // mid-charge shifts the ramp.
                Context._weaponCannon.Presentation.Ratio01 = progress * Context.PresentationMaxRatio01;

                _timer -= deltaTime;
                if (_timer <= 0)
                {
                    // Unity's object truth test also treats a destroyed effect as absent.
                    if (_vfx)
                    {
                        _vfx.StopAll();
                        _vfx = null;
                    }
                    
                    // The shot fires before State_Recoil is entered, so ShootShell's recoil push
                    // is already applied when Enter switches off movement and horizontal drag.
                    Context._weaponCannon.Presentation.Recoil();
                    Context.ShootShell();
                    ChangeState<State_Recoil>();
                }
            }
        }
        
        private class State_Recoil : State<RlSkill_CannoShoot>
        {
            private float _timer;
            
            public override void Enter()
            {
                _timer = Context.RecoilDuration;
                
                // Jumping, horizontal input, horizontal drag and the one-way detach ability are
                // switched off for RecoilDuration; Over switches them back on.
                Context.Hlb.Controller.SetJumpAbility(false);
                Context.Hlb.Controller.SetHorizontalMoveAbility(false);
                Context.Hlb.Controller.SetHorizontalDrag(false);
                Context.Hlb.Controller.SetDetachOneWayAbility(false);
            }

            public override void Exit()
            {
            }

            public override void Tick(float deltaTime)
            {
                _timer -= deltaTime;
                if (_timer <= 0)
                {
                    // Abilities are restored before the return to idle, which also lets Activate
                    // fire again.
                    Context.Over();
                    ChangeState<State_Empty>();
                }
            }
        }

        #endregion

        public override bool CanAim()
        {
            return true;
        }

        public override bool IsRunning()
        {
            return !_stateMachine.IsState<State_Empty>();
        }

        public override void GetStun()
        {
        }

        public override bool IgnoreHurt()
        {
            return false;
        }
        
        #region 主要实现逻辑

        private void ShootShell()
        {
            EventChannelSO.Trigger();
                   
            var spawnSocketTransform = _weaponCannon.SpawnSocket;
            
            var position2D = (Vector2)spawnSocketTransform.position;
            var dir2D = (Vector2)spawnSocketTransform.right;

            var finalSpeed = DefaultSpeed;
            var finalRecoilSpeed = DefaultRecoilSpeed;
            // Without the perk, both speeds keep their defaults. With it, DefaultSpeed 15 and a
            // value of 1.2 give 18, and DefaultRecoilSpeed 5 with a "Recoil" value of 0.6 gives 3.
            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.SmCannonSpeedMultiplier, out var rlSmCannonSpeedMultiplier))
            {
                finalSpeed *= rlSmCannonSpeedMultiplier.GetValue(KeyForBuff);
                finalRecoilSpeed *= rlSmCannonSpeedMultiplier.GetValue("Recoil");
            }
            DefaultCreateLogic.OverrideVelocityMagnitude(finalSpeed, finalSpeed);
            DefaultCreateLogic.SetMuzzle(spawnSocketTransform);
            DefaultCreateLogic.Run(Hlb.AcBase, position2D, dir2D, _ =>
            {
                PlayShootSfx();
            });
  
            // Pushes the character opposite the firing direction at finalRecoilSpeed.
            Hlb.Controller.InstantlyChangeVelocity(-dir2D * finalRecoilSpeed);     // 默认后坐力
            _weaponCannonReloadingBuff.CurrentShellCount -= CostShellCount;

            // This perk rolls only on the shot that brings the count to exactly 0: 1 shell left at
            // a cost of 1 qualifies, 2 left does not.
            if (_weaponCannonReloadingBuff.CurrentShellCount == 0 && 
                PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Cannon_Tsme, out var tsmeLogic) &&
                RandomUtil.Check(tsmeLogic.GetValue("Random")))
            {
                Hlb.AcBuff.AddBuffWithOverrideDuration(StaticDataPkBuff.SneezingSpeedUpPerk, tsmeLogic.GetValue("SpeedUpTime"));
            }

            // This perk rolls on every shot, whatever the shell count.
            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Cannon_Hlj, out var hljLogic) &&
                RandomUtil.Check(hljLogic.GetValue("Random")))
            {
                Hlb.AcBuff.AddBuffWithOverrideDuration(StaticDataPkBuff.Hlj, hljLogic.GetValue("Duration"));
            }
        }

        private void PlayShootSfx()
        {
        }

        /// <summary>
        /// Counterpart to State_Recoil.Enter; any lock added there needs a matching release here.
        /// </summary>
        private void Over()
        {
            Hlb.Controller.SetJumpAbility(true);
            Hlb.Controller.SetHorizontalMoveAbility(true);
            Hlb.Controller.SetHorizontalDrag(true);
            Hlb.Controller.SetDetachOneWayAbility(true);
        }
        
        private float GetCurrentShootDelay()
        {
            // The perk value multiplies the delay, so values below 1 shorten the charge and values
            // above 1 lengthen it.
            if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.SmCannonReloadSpeed, out var perk))
            {
                return DefaultShootDelay * perk.FloatValue;
            }
            return DefaultShootDelay;
        }
        
        #endregion
    }
}
