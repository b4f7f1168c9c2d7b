/*
 * Runs a charged bow shot as a three-state machine: Empty, PreCharge and PostCharge. PreCharge
 * builds charge while the key is held; releasing before MinChargeTime cancels, and passing it
 * moves to PostCharge. PostCharge keeps charging up to MaxChargeTime, or double that with
 * Rts100_TripleChargeShoot, opens a highlight window that makes the shot critical, and fires
 * through DoShootLogic on release. DoShootLogic picks the advanced, Fcq or default create logic.
 * RunCreateLogic configures every spawned arrow with bonuses, spread and group id. Tick also
 * derives a spread angle from movement speed and pushes timers and shot speed to WeaponBow every
 * frame.
 */
using System;
using UnityEngine;
using EvroVel.Tool;
using UnityEngine.Assertions;
using ALRARO.VeldaRia;
using static HyInputManager;
using static HyDataManager;
using Random = UnityEngine.Random;

[CreateAssetMenu(menuName = "VeldaRia / Skill / RlSkill_BowShoot", fileName = "KeyName")]
public class RlSkill_BowShoot : RuntimeLogicSkill
{
    /// <summary>
    /// Fraction of the owner's velocity added to the arrow velocity in GetShootSpeed.
    /// </summary>
    public float InheritOwnerSpeedMultiplier = 0.05f;

    /// <summary>
    /// Base seconds of the highlight window that starts once charge reaches MaxChargeTime; perks
    /// lengthen it in PostCharge.
    /// </summary>
    public float DefaultHighLightDuration = 0.1f;

    /// <summary>
    /// Rate at which the spread angle decays toward a lower target; rises are applied at once.
    /// </summary>
    public float ScatterDampLerpSpeed = 10f;

    #region Perks
    
    /// <summary>
    /// Degrees of total spread per Fcq arrow; OverrideScatterAngle gets count times this.
    /// </summary>
    public float FcqScatterAnglePerShot = 6f;

    /// <summary>
    /// Base arrow count for the buffed shot before perk additions.
    /// </summary>
    public int AdvanceCreateLogicDefaultCount = 5;
    
    #endregion
    
    public float ChargeMoveSpeedDamp = 0.5f;
    
    public VfxPtrSO BowVfx;
    public VfxPtrSO ChargeVfx2;
    public VfxPtrSO ChargeVfx3;

    public BowDataStruct BowData;

    public CreateLogic DefaultCreateLogic;

    public GameObject FakeArrowPrefab;

    public CreateLogic FcqCreateLogic;

    // 怪处飞书左右散射。每次改变方向。
    private bool _fcqReverseDividedDir = false;

    /// <summary>
    /// Having this buff selects the advanced create logic; the buff is removed after that shot.
    /// </summary>
    public StaticDataBuff Buff;

    public CreateLogic AdvancedCreateLogic;
    public CreateLogic AdvancedCreateLogic_Hjt;
    public CreateLogic SignalCreateLogic;

    #region State Machine

    private StateMachine<RlSkill_BowShoot> _stateMachine;

    #endregion

    #region Runtime Data

    private VfxObject _bowChargingVfx;
    private float _chargeTimer;
    private float _holdingTimer;
    /// <summary>
    /// Time spent inside the highlight window; once it reaches the duration, _isCritical turns
    /// false.
    /// </summary>
    private float _criticalTimer;
    private bool _isCritical;
    /// <summary>
    /// Recomputed every Tick from the charge timer and owner velocity, and read by DoShootLogic.
    /// </summary>
    private float _shootSpeed;

    private ActorComponentWeaponCommon _acWeaponCommon;
    private WeaponBow _weaponBow;

    /// <summary>
    /// Degrees of random spread applied to each arrow's direction in RunCreateLogic.
    /// </summary>
    private float _swingAngle; // TS
    private float _swingSpeed; // TW

    #endregion

    protected override void OnAcquire()
    {
        this._acWeaponCommon = Hlb.HandleWeapon.CurrentWeaponCommon;
        this._weaponBow = _acWeaponCommon.GetComponent<WeaponBow>();

        this._stateMachine = new StateMachine<RlSkill_BowShoot>(this);
        this._stateMachine.AddState<State_Empty>();
        this._stateMachine.AddState<State_PreCharge>();
        this._stateMachine.AddState<State_PostCharge>();
        this._stateMachine.ChangeState<State_Empty>();
    }

    protected override void OnWashOff()
    {
        Over();
    }

    public override bool OnConditionCheck()
    {
        return true;
    }

    public override void Activate()
    {
        if (!_stateMachine.IsState<State_Empty>())
            return;

        _stateMachine.ChangeState<State_PreCharge>();
    }

    public override void Tick(float deltaTime)
    {
        // States advance first, so the presentation below sees this frame's timers.
        _stateMachine.Tick(deltaTime);
        
        //TS
        float newSwingAngle = EvroVel.Tool.Utility.ClampRemap(Hlb.Controller.LastRealMoveVel.magnitude, 1f, 10f, 0, 1.5f);

        // The spread only builds while a shot is in progress; in Empty it decays toward zero.
        if(_stateMachine.IsState<State_Empty>())
            newSwingAngle = 0;
        
        if (newSwingAngle > _swingAngle)
        {
            _swingAngle = newSwingAngle;
        }
        else
        {
            // Mathf.Lerp with deltaTime 0.016 and speed 10 closes 16% of the gap each frame.
            _swingAngle = Mathf.Lerp(_swingAngle, newSwingAngle, deltaTime * ScatterDampLerpSpeed);
        }

        //TW
        _swingSpeed = 20;

        // Computed even in Empty, where the reset charge timer gives the low end of the speed
        // range.
        _shootSpeed = GetShootSpeed();
        
        _weaponBow.UpdatePresentation(BowData, _isCritical, _chargeTimer, _holdingTimer, _shootSpeed);
        _weaponBow.UpdateSwing(_swingAngle, _swingSpeed);
    }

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

    public override bool IgnoreHurt() => false;

    #region States Logic

    private class State_Empty : State<RlSkill_BowShoot>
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

    private class State_PreCharge : State<RlSkill_BowShoot>
    {
        public override void Enter()
        {
            if (Context.Hlb.HandleSkill.LimitMovementWhenCharging)
            {
                Context.Hlb.Controller.SetHorizontalInputMultiplier(Context.ChargeMoveSpeedDamp);
            }

            // Timers start from zero on each new draw.
            Context.ResetBowParameters();
            
            HyAudio.PostEvent(AK.EVENTS.PLAY_HLB_BOW, Context.Hlb.gameObject);

            if (Context.BowVfx)
            {
                Context._bowChargingVfx = VfxManager.SpawnEffect(Context.BowVfx, Context._acWeaponCommon.AcBase.EffectSocket.position, Quaternion.identity,
                    Context._acWeaponCommon.AcBase.EffectSocket);
            }

            Context._weaponBow.Presentation.ShowFakeArrowParentGo(false);
        }

        public override void Exit()
        {
            Context.Hlb.Controller.SetHorizontalInputMultiplier(1);
        }

        public override void Tick(float deltaTime)
        {
            BowDataStruct bowDataStruct = Context.BowData;

            // Charge can only climb to MaxChargeTime here; going beyond it happens in PostCharge.
            if (Context._chargeTimer < bowDataStruct.MaxChargeTime)
            {
                Context._chargeTimer += deltaTime;
            }

            if (HyInputManager.GetSkillKey(Context.CurrentSkillSlot, GetKeyTypeEnum.Stay))
            {
                Context._holdingTimer += deltaTime;
            }
            else
            {
                // Releasing during PreCharge cancels the draw without firing.
                HyAudio.PostEvent(AK.EVENTS.STOP_HLB_BOW, Context.Hlb.gameObject);
                Context.ResetBowParameters();
                if (Context._bowChargingVfx)
                {
                    Context._bowChargingVfx.StopAll();
                    Context._bowChargingVfx = null;
                }
                this.ChangeState<State_Empty>();
            }

            // On release the reset above has zeroed the charge, so this cannot also move to
            // PostCharge in the same tick.
            if (Context._chargeTimer > bowDataStruct.MinChargeTime)
            {
                this.ChangeState<State_PostCharge>();
            }
        }
    }

    private class State_PostCharge : State<RlSkill_BowShoot>
    {
        private VfxObject _multiChargeVfx;
        private bool _secondChargeVfxSpawned;

        public override void Enter()
        {
            if (Context.Hlb.HandleSkill.LimitMovementWhenCharging)
            {
                Context.Hlb.Controller.SetHorizontalInputMultiplier(Context.ChargeMoveSpeedDamp);
            }

            Context._weaponBow.Presentation.ShowFakeArrowParentGo(true);

            _multiChargeVfx = null;
            _secondChargeVfxSpawned = false;
        }

        /// <summary>
        /// Runs after DoShootLogic on release, so the shot reads the charge, critical and speed
        /// values before they are reset.
        /// </summary>
        public override void Exit()
        {
            Context.Hlb.Controller.SetHorizontalInputMultiplier(1);
            Context._weaponBow.Presentation.ShowFakeArrowParentGo(false);

            if (Context._bowChargingVfx)
            {
                Context._bowChargingVfx.StopAll();
                Context._bowChargingVfx = null;
            }

            if (_multiChargeVfx)
            {
                _multiChargeVfx.StopAll();
                _multiChargeVfx = null;
            }

            HyAudio.PostEvent(AK.EVENTS.STOP_HLB_BOW, Context.Hlb.gameObject);

            Context.ResetBowParameters();
        }

        public override void Tick(float deltaTime)
        {
            BowDataStruct bowDataStruct = Context.BowData;
            // Measured before this tick's increase; with MaxChargeTime 0.5 a charge of 0.6 gives
            // 1.2.
            var chargeFactor = Context._chargeTimer / bowDataStruct.MaxChargeTime;

            int maxChargeFactor = 1;
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.Rts100_TripleChargeShoot))
            {
                maxChargeFactor = 2;
            }

            // Without the perk the cap is MaxChargeTime, so chargeFactor never exceeds 1 and the
            // ChargeVfx2 and ChargeVfx3 steps below only occur with it.
            Context._chargeTimer = Mathf.Clamp(Context._chargeTimer + deltaTime, 0, bowDataStruct.MaxChargeTime * maxChargeFactor);

            // 高光持续时间tick
            if (chargeFactor >= 1)
            {
                // With the default 0.1 s and no perks, the shot is critical for about 0.1 s after
                // charge reaches MaxChargeTime, then stays non-critical while held.
                float highLightDuration = Context.DefaultHighLightDuration;

                if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts100_LongHighLight, out RlSimpleFloat rlSimpleFloat))
                {
                    highLightDuration += rlSimpleFloat.FloatValue;
                }

                if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts100_TimeStop,
                        out RlMultiFloat rlMultiFloat))
                {
                    // The perk's TimeScale value is added directly to the window length.
                    highLightDuration += rlMultiFloat.GetValue("TimeScale");
                }

                if (Context.Hlb.IsInDownState())
                {
                    // The || short-circuits, so when both perks exist only the Rts100 value is
                    // added.
                    if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts100_DownHighLight, out rlSimpleFloat) ||
                        PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts_DownHighLight, out rlSimpleFloat))
                    {
                        highLightDuration += rlSimpleFloat.FloatValue;
                    }
                }

                if (Context._criticalTimer < highLightDuration)
                {
                    Context._criticalTimer += deltaTime;
                    Context._isCritical = true;
                }
                else
                {
                    Context._isCritical = false;
                }
            }

            // Spawned once per PostCharge, the first tick charge exceeds MaxChargeTime.
            if (chargeFactor > 1 && !_multiChargeVfx)
            {
                _multiChargeVfx = VfxManager.SpawnEffect(Context.ChargeVfx2, Context._acWeaponCommon.AcBase.EffectSocket.position, Quaternion.identity,
                    Context._acWeaponCommon.AcBase.EffectSocket);
            }

            // Replaces the first overcharge effect once, when charge reaches twice MaxChargeTime.
            if (chargeFactor >= 2 && !_secondChargeVfxSpawned)
            {
                _multiChargeVfx.StopAll();

                _multiChargeVfx = VfxManager.SpawnEffect(Context.ChargeVfx3, Context._acWeaponCommon.AcBase.EffectSocket.position, Quaternion.identity,
                    Context._acWeaponCommon.AcBase.EffectSocket);
                _secondChargeVfxSpawned = true;
            }

            if (HyInputManager.GetSkillKey(Context.CurrentSkillSlot, GetKeyTypeEnum.Stay))
            {
                Context._holdingTimer += deltaTime;
            }
            else
            {
                // Fires before the state change, because Exit resets the values the shot reads.
                Context.DoShootLogic();
                this.ChangeState<State_Empty>();
            }
        }
    }

    #endregion

    #region Runtime Utilities

    private void ResetBowParameters()
    {
        _chargeTimer = 0;
        _holdingTimer = 0;

        _criticalTimer = 0;
        _isCritical = false;

        _shootSpeed = 0;
    }

    private float GetShootSpeed()
    {
        // If the remapped speed is 24 along the bow's right and the owner moves 10 in the same
        // direction, the result is 24 + 0.5 = 24.5.
        Vector2 shootSpeed = EvroVel.Tool.Utility.ClampRemap(_chargeTimer, BowData.MinChargeTime, BowData.MaxChargeTime, BowData.MinChargeSpeed,
            BowData.MaxChargeSpeed) * _weaponBow.transform.right;
        shootSpeed += Hlb.Controller.LastRealMoveVel * InheritOwnerSpeedMultiplier;

        return shootSpeed.magnitude;
    }

    #region 

    private void DoShootLogic()
    {
        EventChannelBus.Lib.OnHlbSkillBowPrimary.Trigger();
        
        var hlb = Hlb;
        if (_isCritical)
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_perfect");
            _weaponBow.Presentation.PlayCriticalShootPs();

            HyAudio.PostEvent(AK.EVENTS.PLAY_HLB_HIGHLIGHT, hlb.gameObject);
            EventChannelBus.Lib.OnHlbSkillBowCritical.Trigger();

            if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts100_BigSpeedUp, out RlMultiFloat rlMultiFloat))
            {
                if (rlMultiFloat.GetValue("Random").Check())
                {
                    hlb.AcBuff.AddBuffWithOverrideDuration(StaticDataPkBuff.Rts_MoveSpeedUp, rlMultiFloat.GetValue("SpeedUpTime"));
                }
            }
        }

        // Create a new GUID for creating one group.
        Guid guid = Guid.NewGuid();

        // Every arrow of this shot, including the extra signal run, gets the group guid above as
        // its HitGroupId.
        float speed = _shootSpeed;

        if (hlb.AcBuff.HasBuff(Buff))
        {
            // 强化箭矢
            int count = AdvanceCreateLogicDefaultCount;
            
            // Count starts at 5 and each owned perk adds its IntValue, so +1 and +2 make 8 arrows.
            if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts100_AddOneAdjuvant, out RlSimpleInt simpleInt))
            {
                count += simpleInt.IntValue;
            }
            if(PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts_ExAdjuvant, out simpleInt))
            {
                count += simpleInt.IntValue;
            }

            if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts_KeepTheAdjuvant, out simpleInt))
            {
                count += simpleInt.IntValue;
            }

            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.Bow_Hjt))
            {
                // The override changes the shared create logic asset and is set again before every
                // buffed shot.
                AdvancedCreateLogic_Hjt.OverrideItemCount(count);
                RunCreateLogic(guid, speed, AdvancedCreateLogic_Hjt,_isCritical);
            }
            else
            {
                AdvancedCreateLogic.OverrideItemCount(count);
                RunCreateLogic(guid, speed, AdvancedCreateLogic, _isCritical);
            }

            // The buff is consumed by this one shot; the next shot takes another branch unless it
            // is re-applied.
            hlb.AcBuff.RemoveBuff(Buff.Id, false);

            // The signal logic fires as an extra run with the same group id and speed, only when
            // the perk value's Check passes.
            if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts_ExSignal, out RlSimpleFloat simpleFloat)&&simpleFloat.FloatValue.Check())
            {
                RunCreateLogic(guid, speed, SignalCreateLogic, _isCritical);
            }
        }

        else if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Rts_TripleReverseDivided, out RlSimpleInt simpleInt2))
        {
            // Flips on every Fcq shot, so consecutive shots alternate their divided direction.
            _fcqReverseDividedDir = !_fcqReverseDividedDir;
            FcqCreateLogic.OverrideReverseDividedDir(_fcqReverseDividedDir);
            FcqCreateLogic.OverrideItemCount(simpleInt2.IntValue);
            // An IntValue of 3 gives three arrows spread over 3 × 6 = 18 degrees.
            FcqCreateLogic.OverrideScatterAngle(simpleInt2.IntValue * FcqScatterAnglePerShot);
            
            RunCreateLogic(guid, speed, FcqCreateLogic, _isCritical);
        }
        // 普通弓箭
        else
        {
            RunCreateLogic(guid, speed, DefaultCreateLogic, _isCritical);
        }
    }

    private void RunCreateLogic(Guid groupId, float speed, CreateLogic createLogic, bool isCritical)
    {
        // Both bonuses stack: Speedshooting plus overcharge gives damage multiplier 1 + 5 = 6 and
        // scale 1 + 2 = 3.
        float arrowScaleDelta = 0;
        float damageMultiplier = 0;
        bool huangExplosion = false;
        if (BattleLogic.Instance.HuangLaoBing.AcBuff.HasBuff(StaticDataPkBuff.Hlb_Speedshooting))
        {
            arrowScaleDelta += 1;
            damageMultiplier += 2.5f;
            // Removed on the first run of a shot, so a second run in the same shot, such as the
            // signal one, does not get this bonus.
            BattleLogic.Instance.HuangLaoBing.AcBuff.RemoveBuff(StaticDataPkBuff.Hlb_Speedshooting, false);
            huangExplosion = true;
        }

        // Reachable only with the triple-charge perk, since otherwise charge is capped at
        // MaxChargeTime.
        if (_chargeTimer >= 2 * BowData.MaxChargeTime)
        {
            arrowScaleDelta += 1;
            damageMultiplier += 2.5f;
            huangExplosion = true;
        }

        Transform spawnSocket = _weaponBow.SpawnSocket;

        Vector2 handledShootDir = spawnSocket.right;
        // Each run rolls one angle in degrees within ±_swingAngle and rotates the socket direction
        // about z.
        float randomFactor = Random.Range(-_swingAngle, _swingAngle);
        handledShootDir = Quaternion.Euler(0, 0, randomFactor) * handledShootDir;
        
        float minChargeSpeed = BowData.MinChargeSpeed;
        float maxChargeSpeed = BowData.MaxChargeSpeed;
        Vector2 pos = spawnSocket.position;

        createLogic.SetMuzzle(spawnSocket);
        // Min and max are both set to the charged speed, so arrows leave at exactly that speed.
        createLogic.OverrideVelocityMagnitude(speed, speed);
        // The callback runs for each spawned object, so every arrow gets the same bonuses and also
        // triggers PlayShootSfx.
        createLogic.Run(Hlb.AcBase, pos, handledShootDir, go =>
            {
                Arrow handledArrow = go.GetComponent<Arrow>();
                handledArrow.DamageMultiplier = 1 + damageMultiplier;
                handledArrow.SetScale(1 + arrowScaleDelta);
                handledArrow.SetHuangExplosion(huangExplosion);
                handledArrow.MinDamageToSpeed = minChargeSpeed;
                handledArrow.MaxDamageToSpeed = maxChargeSpeed;
                handledArrow.HitGroupId = groupId;
                handledArrow.Initialize(Hlb, isCritical);
                PlayShootSfx(Hlb, speed);
            },
            null);
    }

    private void PlayShootSfx(HuangLaoBing hlb, float speed)
    {
        // Maps speed 12–24 onto 0–1 for the shoot RTPC; speed 18 gives 0.5.
        float remappedSpeed = EvroVel.Tool.Utility.Remap(speed, 12f,24f,0,1);

        HyAudio.SetRTPC(AK.GAME_PARAMETERS.GP_HLB_SHOOT, remappedSpeed, hlb.gameObject);

        HyAudio.PostEvent(AK.EVENTS.PLAY_HLB_SHOOT, hlb.gameObject);
    }

    #endregion

    private void Over()
    {
        // Removal only restores the movement multiplier; charge VFX stop in the state Exit paths.
        Hlb.Controller.SetHorizontalInputMultiplier(1);
    }

    #endregion
}

[Serializable]
public class BowDataStruct
{
    /// <summary>
    /// Read-only alias; the serialized value lives in DefaultMinChargeTime.
    /// </summary>
    public float MinChargeTime => DefaultMinChargeTime;

    [Header("最小蓄力离弦速度")] public float MinChargeSpeed = 2.4f;

    [Header("正常蓄满离弦速度")] public float MaxChargeSpeed = 24f;

    [Header("最小蓄力的时间")] public float DefaultMinChargeTime = 0.15f;

    [Header("正常蓄满的时间")] public float MaxChargeTime = 0.5f;
}
