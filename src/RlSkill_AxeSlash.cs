/*
 * Runs an axe melee swing as a four-phase state machine: Empty, Startup, Active and Recovery.
 * Recovery goes back to Startup when the skill key was caught in its buffer window, and to Empty
 * otherwise. OnAcquire caches the weapon components, builds the states and subscribes to the
 * enemy-died event, which OnWashOff unsubscribes. A qualifying kill with the
 * Rts_SlashElitesCooldown perk arms a damage bonus that the next Startup consumes. Active then
 * applies that bonus in HitCallback while it overlaps the weapon hitbox every tick. Tick shows the
 * axe highlight and drives the machine; phase durations come from the animation clip lengths.
 */
using EvroVel.Tool;
using UnityEngine;
using ALRARO.VeldaRia;
using static HyDataManager;
using static HyInputManager;
using Random = UnityEngine.Random;

public class RlSkill_AxeSlash : RuntimeLogicSkill
{
    /// <summary>
    /// Base damage per hit before multipliers; after scaling it is truncated to an int and cut to a
    /// fifth while the axe head is off.
    /// </summary>
    public int Damage = 1100;

    /// <summary>
    /// Knockback magnitude before perk HitBack bonuses; HitCallback applies it along the weapon's
    /// right axis.
    /// </summary>
    public float Force = 5f;

    public AnimationClip ClipIdle;
    public AnimationClip ClipStartup;
    public AnimationClip ClipActive;
    public AnimationClip ClipRecovery;

    /// <summary>
    /// Used in place of the plain clips in every phase when Rts_NoBackswing is owned, so their
    /// lengths set the phase durations instead.
    /// </summary>
    public AnimationClip BuffedClipStartup;
    public AnimationClip BuffedClipActive;
    public AnimationClip BuffedClipRecovery;

    #region Event Sfx

    public CreateLogic CreateLogic_Active;

    #endregion

    #region Runtime Data

    /// <summary>
    /// False only from Active.Enter until Active.Exit or Over; CanAim reports it.
    /// </summary>
    private bool _canAim;
    private StateMachine<RlSkill_AxeSlash> _stateMachine;

    #endregion

    /// <summary>
    /// Seconds before Recovery ends during which a skill key read chains another slash.
    /// </summary>
    public float ContinuousAttackBufferTime = 0.2f;

    /// <summary>
    /// Horizontal input multiplier during Startup when LimitMovementWhenCharging is set;
    /// Active.Exit and Over put it back to 1.
    /// </summary>
    public float ChargeMoveSpeedDamp = 0.5f;

    public VfxPtrSO ActiveVfx;
    private VfxObject _activeVfx;

    private ActorComponentWeaponAnimator _acWeaponAnimator;
    private ActorComponentWeaponCommon _acWeaponCommon;
    private ActorComponentBase _acBase;
    private WeaponAxe _weaponAxe;

    private RlWeaponAxeReloading _weaponAxeReloadingBuff;
    /// <summary>
    /// Armed by OnEnemyDied and consumed by the next Startup, so a bonus waits however long the
    /// player idles.
    /// </summary>
    private bool _nextSlashMoreDamage;
    private float _nextSlashMoreDamagePoint;
    
    /// <summary>
    /// Set by the Startup that consumed the bonus and cleared on Recovery entry, so it covers one
    /// Startup and Active pair.
    /// </summary>
    private bool _isHighlightSlash;
    private float _highLightSlashPoint;

    protected override void OnAcquire()
    {
        // Cached once at acquire time; State_Active looks up the WeaponAxe from the current weapon
        // again on every entry.
        this._acWeaponCommon = Hlb.HandleWeapon.CurrentWeaponCommon;
        this._acWeaponAnimator = _acWeaponCommon.GetComponent<ActorComponentWeaponAnimator>();
        this._acBase = _acWeaponCommon.GetComponent<ActorComponentBase>();
        this._weaponAxe = _acWeaponCommon.GetComponent<WeaponAxe>();
        
        this._stateMachine = new StateMachine<RlSkill_AxeSlash>(this);
        this._stateMachine.AddState<State_Empty>();
        this._stateMachine.AddState<State_Startup>();
        this._stateMachine.AddState<State_Active>();
        this._stateMachine.AddState<State_Recovery>();
        // Entering Empty runs Over, so controller abilities, idle clip and trail start from their
        // reset values.
        this._stateMachine.ChangeState<State_Empty>();
        

        // The buff logic may be absent; the hit callback calls MeleeHit on it only when it is
        // present.
        Hlb.AcBuff.TryGetBuffLogic(StaticDataPkBuff.WeaponAxeReloading, out _weaponAxeReloadingBuff);
        
        
        
        // Paired with the RemoveListener in OnWashOff; without it the handler would keep firing
        // after the skill is removed.
        EventChannelBus.Lib.OnEnemyDied.AddListener(OnEnemyDied);
    }

    protected override void OnWashOff()
    {
        // Resets controller and visuals only; the state machine keeps whatever state it was in.
        Over();
        
        EventChannelBus.Lib.OnEnemyDied.RemoveListener(OnEnemyDied);
    }

    private void OnEnemyDied(EventChannelSO eventChannelSO)
    {
        // When there are no last hurt parameters the kill is not filtered out and counts like a
        // weapon kill.
        var hit = eventChannelSO.GetFirstParaValue<ActorComponentEnemy>().GetComponent<ActorComponentHurt>().LastHurtParameters;
        if(hit!=null&&!hit.DamageType.Check(DamageTypeMask.Weapon))
            return;
        // Repeated kills before the next slash overwrite the bonus value rather than adding to it.
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts_SlashElitesCooldown, out RlSimpleFloat simpleFloat))
        {
            _nextSlashMoreDamage = true;
            _nextSlashMoreDamagePoint = simpleFloat.FloatValue;
        }

        #region TripleAttack

        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts_TripleAttack, out RlMultiFloat multiFloat))
        {
            // Returning here only skips the speed buff; nothing else in the handler follows.
            if (!multiFloat.GetValue("Random").Check())
                return;
            Hlb.AcBuff.AddBuffWithOverrideDuration(StaticDataPkBuff.Rts_MoveSpeedUp, multiFloat.GetValue("SpeedUpTime"));
        }

        #endregion
    }

    public override bool OnConditionCheck()
    {
        return true;
    }

    public override void Activate()
    {
        // Presses during a swing are ignored; chaining happens only through Recovery's buffer.
        if (!_stateMachine.IsState<State_Empty>())
            return;

        _stateMachine.ChangeState<State_Startup>();
    }

    public override void Tick(float deltaTime)
    {
        // The highlight stays on while a bonus is pending and through the slash that uses it.
        _weaponAxe.SetHighLight(_nextSlashMoreDamage||_isHighlightSlash);
        _stateMachine.Tick(deltaTime);
    }

    private void Over()
    {
        Hlb.Controller.SetHorizontalInputMultiplier(1f);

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
        _weaponAxe.EnableTrail(false);
    }

    public override bool CanAim()
    {
        return _canAim;
    }

    public override bool IsRunning()
    {
        return !_stateMachine.IsState<State_Empty>();
    }

    public override void GetStun()
    {
    }

    public override bool IgnoreHurt() => false;

    #region State Logic

    private class State_Empty : State<RlSkill_AxeSlash>
    {
        public override void Enter()
        {
            // Every return to Empty, including startup in OnAcquire, restores the controller
            // through Over.
            Context.Over();
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            // While idle the axe keeps updating its facing each tick.
            Context._weaponAxe.UpdateFace();
        }
    }

    private class State_Startup : State<RlSkill_AxeSlash>
    {
        private float _timer;

        public override void Enter()
        {
            if (Context.Hlb.HandleSkill.LimitMovementWhenCharging)
            {
                Context.Hlb.Controller.SetHorizontalInputMultiplier(Context.ChargeMoveSpeedDamp);
            }

            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.Rts_NoBackswing))
            {
                Context._acWeaponAnimator.PlayAnimationClip(Context.BuffedClipStartup);
                _timer = Context.BuffedClipStartup.length;
            }
            else
            {
                Context._acWeaponAnimator.PlayAnimationClip(Context.ClipStartup);
                _timer = Context.ClipStartup.length;
            }

            // Moves the pending bonus into this slash: with a point of 0.5, HitCallback's
            // multiplier becomes 1.5.
            if (Context._nextSlashMoreDamage)
            {
                //加伤害高光
                Context._isHighlightSlash = true;
                Context._highLightSlashPoint = Context._nextSlashMoreDamagePoint;
                Context._nextSlashMoreDamage = false;
                Context._nextSlashMoreDamagePoint = 0;
            }
            else
            {
                // Zeroed so the previous slash's bonus is not applied again.
                Context._highLightSlashPoint = 0;
            }
            
            Context._weaponAxe.UpdateFace();
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            // Leftover time below zero is dropped, not carried into Active's timer.
            _timer -= deltaTime;
            if (_timer <= 0)
            {
                this.ChangeState<State_Active>();
            }
        }
    }

    private class State_Active : State<RlSkill_AxeSlash>
    {
        private float _timer;
        private WeaponAxe _axe;

        public override void Enter()
        {
            EventChannelBus.Lib.OnHlbSkillAxePrimary.Trigger();
            
            Context._canAim = false;
            _axe = Context.Hlb.HandleWeapon.CurrentWeaponCommon.GetComponent<WeaponAxe>();


            // SFX/VFX
            Transform effectSocket = Context._acWeaponCommon.AcBase.EffectSocket;
            // Parented to the effect socket so it follows the weapon; Exit stops it and clears the
            // reference.
            Context._activeVfx = VfxManager.SpawnEffect(Context.ActiveVfx, effectSocket.position, effectSocket.rotation, effectSocket);

            HyAudio.PostEvent(AK.EVENTS.PLAY_WEAPON_BOW_STAB, Context.Hlb.gameObject);

            
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.Rts_NoBackswing))
            {
                Context._acWeaponAnimator.PlayAnimationClip(Context.BuffedClipActive);
                _timer = Context.BuffedClipActive.length;
            }
            else
            {
                Context._acWeaponAnimator.PlayAnimationClip(Context.ClipActive);
                _timer = Context.ClipActive.length;
            }
            #region EventCreateLogic
            if (Context.CreateLogic_Active)
            {
                Context.CreateLogic_Active.Run(
                    Context._acBase,
                    Context._weaponAxe.SpawnSocket.position,
                    Context._weaponAxe.SpawnSocket.right,
                    null,
                    null
                );
            }

            #endregion

            // Cleared once per Active entry, before any Overlap call in Tick.
            Context.Hlb.HandleWeapon.CurrentWeaponCommon.AcHit.ClearIgnoreHurtList();
            
            _axe.EnableTrail(true);
        }

        public override void Exit()
        {
            Context._canAim = true;
            Context._activeVfx.StopAll();
            Context._activeVfx = null;
            Context.Hlb.Controller.SetHorizontalInputMultiplier(1f);
            _axe.EnableTrail(false);
        }

        public override void Tick(float deltaTime)
        {
            // Runs every tick of Active; HitCallback is invoked for each hurtbox the overlap
            // reports.
            Context.Hlb.HandleWeapon.CurrentWeaponCommon.AcHit.Overlap(HitCallback, false, true);

            _timer -= deltaTime;
            if (_timer <= 0)
            {
                this.ChangeState<State_Recovery>();
            }
        }

        #region Hit Logic

        void HitCallback(HitBox hitbox, HurtBox hurtbox)
        {
            Vector2 hitPos = hurtbox.transform.position;
            Vector2 slashDir = Context.Hlb.HandleWeapon.CurrentWeaponCommon.transform.right;
            
            
            // Multipliers add up: highlight point 0.5 plus CriticalDamageMultiplier 1 on a
            // critical gives 2.5, so 1100 becomes 2750.
            float damageMultiplier = 1;
            damageMultiplier += Context._highLightSlashPoint;
            float forceMultiplier = 1f;

            if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts_AxeThrow, out RlMultiFloat rlMultiFloat))
            {
                forceMultiplier += rlMultiFloat.GetValue("HitBack");
            }

            float criticalRate = 0;
            if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts_AxeCritical, out rlMultiFloat))
            {
                criticalRate = rlMultiFloat.GetValue("CriticalRate");
                forceMultiplier += rlMultiFloat.GetValue("HitBack");
            }

            var isCritical = criticalRate.Check();
            if (isCritical)
            {
                damageMultiplier += rlMultiFloat.GetValue("CriticalDamageMultiplier");
            }

            // The cast truncates toward zero; the fifth uses integer division, so 2750 becomes 550
            // and 1101 becomes 220.
            int damage = (int)(Context.Damage * damageMultiplier);
            if (!Context._weaponAxe.AxeHeadOn)
            {
                damage = damage / 5;
            }
            
            // With Force 5 and HitBack values of 0.2 and 0.3, the knockback magnitude is 5 × 1.5 =
            // 7.5.
            float formatedForce = Context.Force * forceMultiplier;

            var hitHurtData = HitHurtEventData.Create(hitbox)
                .SetDamage(damage, DamageType.WeaponPrimary)
                .SetCritical(isCritical||Context._isHighlightSlash)
                .SetContact(hitPos, slashDir * formatedForce);

            hurtbox.GetHurt(hitHurtData);
            // The reload buff is told about a melee hit only when the hurtbox actually took damage
            // and the buff was found at acquire time.
            if (hurtbox.ReceiveDamage && Context._weaponAxeReloadingBuff != null)
            {
                Context._weaponAxeReloadingBuff.MeleeHit();
            }
            MomentController.Instance.StateMeleeHit(hurtbox, 0.5f);
        }

        #endregion
    }

    private class State_Recovery : State<RlSkill_AxeSlash>
    {
        private float _timer;
        private bool _continuousAttack;

        public override void Enter()
        {
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.Rts_NoBackswing))
            {
                Context._acWeaponAnimator.PlayAnimationClip(Context.BuffedClipRecovery);
                _timer = Context.BuffedClipRecovery.length;
            }
            else
            {
                Context._acWeaponAnimator.PlayAnimationClip(Context.ClipRecovery);
                _timer = Context.ClipRecovery.length;
            }

            // Each Recovery starts unbuffered; the highlight ends here so it does not carry into a
            // chained slash unless a new bonus was armed.
            _continuousAttack = false;
            Context._isHighlightSlash = false;
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            _timer -= deltaTime;

            // With a 0.5 s clip and the 0.2 buffer, key reads count only during the last 0.2 s;
            // once set, the flag stays set.
            if (_timer <= Context.ContinuousAttackBufferTime)
            {
                if (HyInputManager.GetSkillKey(Context.CurrentSkillSlot, Context.GetKeyType))
                {
                    _continuousAttack = true;
                }
            }

            

            if (_timer <= 0)
            {
                // Chaining goes straight to Startup and skips Empty, so Over does not run between
                // chained slashes.
                if (_continuousAttack)
                {
                    this.ChangeState<State_Startup>();
                    return;
                }

                this.ChangeState<State_Empty>();
            }
        }
    }

    #endregion
}
