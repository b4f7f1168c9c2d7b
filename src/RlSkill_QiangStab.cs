/*
 * Runs a dash stab for the Qiang weapon through four states that Tick drives. State_Startup
 * freezes and locks the controller during a charge, and State_Active dashes along the aim
 * direction and damages overlapped hurt boxes each tick. State_Recovery releases movement, and
 * State_Empty calls Over to restore everything and record the end time. IgnoreHurt covers the
 * active and recovery states plus a short window after Over. A listener on OnEnemyGotHurt, added
 * at acquisition and removed on wash-off, adjusts the cooldown when a primary weapon hit lands on
 * a receiver that takes damage.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using WbtExtension;

public class RlSkill_QiangStab : RuntimeLogicSkill
{
    public int StabDamage = 500;
    public float StabForce = 8f;
    public float ActiveTime = 0.25f;
    public float DashSpeed = 20f;
    public float InvincibleTimeAfterExecute = 0.25f;
    /// <summary>
    /// Value passed to UpdateCdTimer for each qualifying primary weapon hit.
    /// </summary>
    public float CdUpdateWhenQiangQiHit = 0.5f;

    public AnimationClip ClipIdle;
    public AnimationClip ClipStartup;
    public AnimationClip ClipActive;
    public AnimationClip ClipRecovery;
    public StaticDataBuff BuffData_Recovery;
    public CreateLogic CreateLogic_Active;
    public CreateLogic CreateLogic_Recovery;

    private bool _canAim;

    private StateMachine<RlSkill_QiangStab> _stateMachine;

    public VfxPtrSO StartUpEnterVfx;
    public VfxPtrSO StartUpEndVfx;
    public VfxPtrSO ActiveVfx;
    private VfxObject _activeVfx;

    private ActorComponentWeaponAnimator _acWeaponAnimator;
    private ActorComponentWeaponCommon _acWeaponCommon;
    private RlWeaponQiangReloading _reloading;
    /// <summary>
    /// Timestamp from WbtTree.GeneralTimeSinceLoad taken in Over; IgnoreHurt measures the post-stab
    /// window from it.
    /// </summary>
    private float _overTime;

    /// <summary>
    /// The listener added here is paired with the removal in OnWashOff. The reloading buff logic is
    /// looked up once and used by the qi recovery perks in the active and recovery states.
    /// </summary>
    protected override void OnAcquire()
    {
        _acWeaponCommon = Hlb.HandleWeapon.CurrentWeaponCommon;
        _acWeaponAnimator = _acWeaponCommon.GetComponent<ActorComponentWeaponAnimator>();
        _stateMachine = new StateMachine<RlSkill_QiangStab>(this);
        _stateMachine.AddState<State_Empty>();
        _stateMachine.AddState<State_Startup>();
        _stateMachine.AddState<State_Active>();
        _stateMachine.AddState<State_Recovery>();
        _stateMachine.ChangeState<State_Empty>();
        Hlb.AcBuff.TryGetBuffLogic(StaticDataPkBuff.WeaponQiangReloading, out _reloading);

        EventChannelBus.Lib.OnEnemyGotHurt.AddListener(OnEnemyGotHurt);
    }

    protected override void OnWashOff()
    {
        EventChannelBus.Lib.OnEnemyGotHurt.RemoveListener(OnEnemyGotHurt);
    }

    /// <summary>
    /// Only WeaponPrimary damage counts, so the stab's own WeaponSecondary hits never feed this; a
    /// receiver whose ReceiveDamage is false is skipped.
    /// </summary>
    private void OnEnemyGotHurt(EventChannelSO so)
    {
        var hitHurtEventData = so.GetFirstParaValue<HitHurtEventData>();
        if (hitHurtEventData.DamageType == DamageType.WeaponPrimary && hitHurtEventData.Receiver.ReceiveDamage)
        {
            UpdateCdTimer(CdUpdateWhenQiangQiHit);
        }
    }

    public override bool OnConditionCheck()
    {
        return true;
    }

    public override void Activate()
    {
        if (!_stateMachine.IsState<State_Empty>())
        {
            return;
        }

        _stateMachine.ChangeState<State_Startup>();
    }

    public override void Tick(float deltaTime)
    {
        _stateMachine.Tick(deltaTime);
    }

    /// <summary>
    /// Besides restoring the controller, this re-enables stomp and stamps _overTime, which opens
    /// the InvincibleTimeAfterExecute window checked by IgnoreHurt.
    /// </summary>
    private void Over()
    {
        Hlb.Controller.SetJumpAbility(true);
        Hlb.Controller.SetHorizontalMoveAbility(true);
        Hlb.Controller.SetHorizontalDrag(true);
        Hlb.Controller.SetDetachOneWayAbility(true);
        Hlb.Controller.SetGravityAble(true);
        if (_activeVfx)
        {
            _activeVfx.StopAll();
        }

        _canAim = true;
        _acWeaponAnimator.PlayAnimationClip(ClipIdle);
        Hlb.SetEnableStomp(true);
        _overTime = WbtTree.GeneralTimeSinceLoad;
    }

    public override bool CanAim()
    {
        return _canAim;
    }

    public override bool IsRunning()
    {
        return !_stateMachine.IsState<State_Empty>();
    }

    /// <summary>
    /// Forces State_Empty only when the stab is not already running; a stab in progress keeps going
    /// through its states.
    /// </summary>
    public override void GetStun()
    {
        if (!IsRunning())
        {
            _stateMachine.ChangeState<State_Empty>();
        }
    }

    /// <summary>
    /// Example with the default 0.25 s window: after Over at 10.0 s, IgnoreHurt is true at 10.2 s
    /// and false from 10.25 s onward, as long as the skill is back in State_Empty.
    /// </summary>
    public override bool IgnoreHurt()
    {
        if (_stateMachine.IsState<State_Active>() || _stateMachine.IsState<State_Recovery>())
        {
            return true;
        }

        if (WbtTree.GeneralTimeSinceLoad - _overTime < InvincibleTimeAfterExecute)
        {
            return true;
        }

        return false;
    }


    #region State

    private class State_Empty : State<RlSkill_QiangStab>
    {
        public override void Enter()
        {
            Context.Over();
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }
    }

    private class State_Startup : State<RlSkill_QiangStab>
    {
        private float _timer;
        private VfxObject _chargeVfx;

        public override void Enter()
        {
            // Runs CreateLogic_Active once at charge start, from the center socket toward
            // Vector2.right; the Unity null check lets the field be left unassigned.
            if (Context.CreateLogic_Active)
            {
                Context.CreateLogic_Active.Run(Context.Hlb.AcBase, Context.Hlb.CenterSocket.position, Vector2.right);
            }

            // Zeroes velocity and locks jump, horizontal movement, one-way detach and gravity, so
            // the body hangs in place during the charge. These stay off until State_Recovery's
            // Enter or Over re-enables them.
            Context.Hlb.Controller.InstantlyChangeVelocity(Vector2.zero);
            Context.Hlb.Controller.SetJumpAbility(false);
            Context.Hlb.Controller.SetHorizontalMoveAbility(false);
            Context.Hlb.Controller.SetHorizontalDrag(true);
            Context.Hlb.Controller.SetDetachOneWayAbility(false);
            Context.Hlb.Controller.SetGravityAble(false);
            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipStartup);
            _timer = Context.ClipStartup.length;
            // Startup time is the clip length times StartUpTimeMul when the perk is present, the
            // same scaling as the shoot skill.
            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.付能_起始时间减少, out var logic))
            {
                _timer = _timer * logic.GetValue("StartUpTimeMul");
            }
            
            Transform socket = Context.Hlb.CenterSocket;
            _chargeVfx = VfxManager.SpawnEffect(Context.StartUpEnterVfx, socket.position, socket.rotation, socket);
            HyAudio.PostEvent(AK.EVENTS.PLAY_HLB_STAB0, Context.Hlb.gameObject);
        }

        /// <summary>
        /// Swaps the charge effect for the end-of-charge effect; the end effect is spawned without
        /// keeping a reference.
        /// </summary>
        public override void Exit()
        {
            _chargeVfx.StopAll();
            Transform socket = Context.Hlb.CenterSocket;
            VfxManager.SpawnEffect(Context.StartUpEndVfx, socket.position, socket.rotation, socket);
        }

        public override void Tick(float deltaTime)
        {
            _timer -= deltaTime;
            if (_timer <= 0)
            {
                ChangeState<State_Active>();
            }
        }
    }

    private class State_Active : State<RlSkill_QiangStab>
    {
        private float _timer;
        private int _hitCount;

        public override void Enter()
        {
            EventChannelBus.Lib.OnHlbSkillQiangSecondary.Trigger();
            _hitCount = 0;
            // Active time is the longer of ActiveTime and the clip, plus the perk bonus: an
            // ActiveTime of 0.25 with a 0.2 s clip and a 0.1 bonus gives 0.35 s.
            _timer = Mathf.Max(Context.ActiveTime, Context.ClipActive.length);
            if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.突奇_攻击时间增加, out var logic))
            {
                _timer += logic.FloatValue;
            }

            Transform vfxSocket = Context._acWeaponCommon.AcBase.EffectSocket;
            Context._activeVfx = VfxManager.SpawnEffect(Context.ActiveVfx, vfxSocket.position, vfxSocket.rotation, vfxSocket);

            Context.Hlb.Controller.SetJumpAbility(false);
            Context.Hlb.Controller.SetHorizontalMoveAbility(false);
            // Horizontal drag is turned off, unlike in startup, so the dash velocity set below is
            // not slowed by drag.
            Context.Hlb.Controller.SetHorizontalDrag(false);
            Context.Hlb.Controller.SetDetachOneWayAbility(false);
            Context.Hlb.Controller.SetGravityAble(false);
            // Dash direction is the aim direction at this moment, at DashSpeed; Exit sets velocity
            // back to zero.
            Context.Hlb.Controller.InstantlyChangeVelocity(Context.Hlb.HandleWeapon.CurrentAimDir * Context.DashSpeed);
            Context._canAim = false;
            Context.Hlb.HandleWeapon.CurrentWeaponCommon.AcHit.ClearIgnoreHurtList();
            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipActive);
            Context.Hlb.HlbPresentation.ShowTrail(true);
            Context.Hlb.SetEnableStomp(false);
            HyAudio.PostEvent(AK.EVENTS.PLAY_HLB_STAB1, Context.Hlb.gameObject);

            // Each of the three 攻击回气 tiers that is present adds its own Qi value here; the same
            // amounts are added again when State_Recovery exits.
            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.攻击回气, out var qiRecoverLogic1))
            {
                Context._reloading.RecoverQi(qiRecoverLogic1.GetValue("Qi"));
            }

            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.攻击回气I, out var qiRecoverLogic2))
            {
                Context._reloading.RecoverQi(qiRecoverLogic2.GetValue("Qi"));
            }

            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.攻击回气II, out var qiRecoverLogic3))
            {
                Context._reloading.RecoverQi(qiRecoverLogic3.GetValue("Qi"));
            }
        }

        public override void Exit()
        {
            // Undoes the dash: the trail and effect stop, velocity is zeroed and stomp is
            // re-enabled, while the remaining controller locks stay until State_Recovery's Enter.
            // With the 补刀 perk and at least one hit, a speed-up buff lasts SpeedUpTime times the
            // hit count, for example 0.5 × 3 hits = 1.5 s; with no hits, no buff is added.
            Context._activeVfx.ResetFollow();
            Context._activeVfx.StopAll();
            Context._activeVfx = null;
            Context._canAim = true;
            Context.Hlb.HlbPresentation.ShowTrail(false);
            Context.Hlb.Controller.InstantlyChangeVelocity(Vector2.zero);
            Context.Hlb.SetEnableStomp(true);
            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.补刀, out var logic) && _hitCount > 0)
            {
                float time = logic.GetValue("SpeedUpTime") * _hitCount;
                Context.Hlb.AcBuff.AddBuffWithOverrideDuration(StaticDataPkBuff.HlbCurseWeaponSpeedUp, time);
            }
        }

        public override void Tick(float deltaTime)
        {
            // Overlaps are tested on every tick of the active window, and HitCallback handles each
            // hit found.
            Context.Hlb.HandleWeapon.CurrentWeaponCommon.AcHit.Overlap(HitCallback, false, true);

            _timer -= deltaTime;
            if (_timer <= 0)
            {
                ChangeState<State_Recovery>();
            }
        }

        private void HitCallback(HitBox hitbox, HurtBox hurtbox)
        {
            var hitPos = hurtbox.transform.position;
            Vector2 hitDir = Context.Hlb.HandleWeapon.CurrentWeaponCommon.transform.right;
            // The multiplier is 1 plus the Damage value of each tier present: tiers giving 0.2 and
            // 0.3 make 1.5, so 500 × 1.5 = 750, and the int cast drops any fraction.
            var damageMul = 1f;

            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.攻击回气, out var logic))
            {
                damageMul += logic.GetValue("Damage");
            }

            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.攻击回气I, out logic))
            {
                damageMul += logic.GetValue("Damage");
            }

            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.攻击回气II, out logic))
            {
                damageMul += logic.GetValue("Damage");
            }

            int newDamage = (int)(Context.StabDamage * damageMul);
            // Recorded as WeaponSecondary, with a push along the weapon's right axis scaled by
            // StabForce.
            var data = HitHurtEventData.Create(hitbox).SetDamage(newDamage, DamageType.WeaponSecondary).SetContact(hitPos, hitDir * Context.StabForce);
            hurtbox.GetHurt(data);
            MomentController.Instance.StateMeleeHit(hurtbox, 1f);
            // The hit count sets the 补刀 buff duration in Exit.
            _hitCount++;
        }
    }

    private class State_Recovery : State<RlSkill_QiangStab>
    {
        private float _timer;

        public override void Enter()
        {
            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipRecovery);
            // CreateLogic_Recovery and BuffData_Recovery apply only when assigned. Velocity is
            // then scaled by 0.2 and 0.5, and all movement locks from startup and active are
            // released, so the player can move while the recovery clip plays.
            if (Context.CreateLogic_Recovery)
            {
                Context.CreateLogic_Recovery.Run(Context.Hlb.AcBase, Context.Hlb.CenterSocket.position, Vector2.right);
            }

            if (Context.BuffData_Recovery)
            {
                Context.Hlb.AcBuff.AddBuff(Context.BuffData_Recovery);
            }

            Context.Hlb.Controller.InstantlyMultipleVelocity(0.2f, 0.5f);
            Context.Hlb.Controller.SetJumpAbility(true);
            Context.Hlb.Controller.SetHorizontalMoveAbility(true);
            Context.Hlb.Controller.SetHorizontalDrag(true);
            Context.Hlb.Controller.SetDetachOneWayAbility(true);
            Context.Hlb.Controller.SetGravityAble(true);
            _timer = Context.ClipRecovery.length;
        }

        public override void Exit()
        {
            // Stops the stab audio event posted when the dash began, then grants the second round
            // of qi recovery from the 攻击回气 tiers.
            HyAudio.PostEvent(AK.EVENTS.STOP_HLB_STAB1, Context.Hlb.gameObject);
            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.攻击回气, out var qiRecoverLogic1))
            {
                Context._reloading.RecoverQi(qiRecoverLogic1.GetValue("Qi"));
            }

            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.攻击回气I, out var qiRecoverLogic2))
            {
                Context._reloading.RecoverQi(qiRecoverLogic2.GetValue("Qi"));
            }

            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.攻击回气II, out var qiRecoverLogic3))
            {
                Context._reloading.RecoverQi(qiRecoverLogic3.GetValue("Qi"));
            }
        }

        public override void Tick(float deltaTime)
        {
            _timer -= deltaTime;
            if (_timer <= 0)
            {
                ChangeState<State_Empty>();
            }
        }
    }

    #endregion
}
