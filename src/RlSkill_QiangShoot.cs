/*
 * Runs a charged shot for the Qiang weapon as a four-state machine that the skill's Tick drives.
 * Activate moves from State_Empty to State_Startup, which waits out the startup clip and spends qi
 * from the reloading buff to set how many extra shots follow. It then hands over to State_Active.
 * Each State_Active pass fires through CreateLogic_Active with a random angle offset, then either
 * requests State_Active again while _multiShootCounter lasts or goes to State_Recovery, which
 * returns to State_Empty. State_Empty's Enter calls Over to restore controller settings, stop a
 * leftover effect and play the idle clip.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlSkill_QiangShoot : RuntimeLogicSkill
{
    /// <summary>
    /// Upper bound for _scatterAngle as it grows per extra shot; starting at 15 with 5 added each
    /// time, the cap is reached after nine growth steps.
    /// </summary>
    private const float MaxScatterAngle = 60f;

    public float DefaultMinScatterAngle = 15f;
    public float ScatterIncreasePerShoot = 5f;

    /// <summary>
    /// Full spread width in degrees for the current volley; it is reset to DefaultMinScatterAngle
    /// when startup ends and widened in State_Active, and ScatterLogic turns it into a random
    /// offset of up to half its value either way.
    /// </summary>
    private float _scatterAngle;

    public AnimationClip ClipIdle;
    public AnimationClip ClipStartup;
    public AnimationClip ClipActive;
    public AnimationClip ClipRecovery;
    public CreateLogic CreateLogic_Active;
    public float ChargeMoveSpeedDamp = 0.5f;

    private bool _canAim;

    private StateMachine<RlSkill_QiangShoot> _stateMachine;

    public VfxPtrSO ActiveVfx;
    private VfxObject _activeVfx;

    private ActorComponentWeaponAnimator _acWeaponAnimator;
    private ActorComponentWeaponCommon _acWeaponCommon;
    private ActorComponentBase _acBase;
    private WeaponQiang _weaponQiang;

    private RlWeaponQiangReloading _weaponQiangReloadingBuff;

    /// <summary>
    /// Extra shots still owed after the current State_Active pass; it is filled from qi and perks
    /// in State_Startup and spent one per pass.
    /// </summary>
    private int _multiShootCounter;
    /// <summary>
    /// Base number of extra shots when at least one whole qi is available, before perk bonuses are
    /// added.
    /// </summary>
    private const int MultiShootCount = 2;

    /// <summary>
    /// Caches components of the weapon current at acquisition, registers all four states and starts
    /// in State_Empty. The reloading buff logic looked up here is read unconditionally in
    /// State_Startup, so that buff has to be present on Hlb.AcBuff by then.
    /// </summary>
    protected override void OnAcquire()
    {
        _acWeaponCommon = Hlb.HandleWeapon.CurrentWeaponCommon;
        _acWeaponAnimator = _acWeaponCommon.GetComponent<ActorComponentWeaponAnimator>();
        _acBase = _acWeaponCommon.GetComponent<ActorComponentBase>();
        _weaponQiang = _acWeaponCommon.GetComponent<WeaponQiang>();
        _stateMachine = new StateMachine<RlSkill_QiangShoot>(this);
        _stateMachine.AddState<State_Empty>();
        _stateMachine.AddState<State_Startup>();
        _stateMachine.AddState<State_Active>();
        _stateMachine.AddState<State_Recovery>();
        _stateMachine.ChangeState<State_Empty>();

        Hlb.AcBuff.TryGetBuffLogic(StaticDataPkBuff.WeaponQiangReloading, out _weaponQiangReloadingBuff);
    }

    public bool IsActiveState()
    {
        return _stateMachine.IsState<State_Active>();
    }

    /// <summary>
    /// Removal runs the same reset as entering State_Empty, so the input multiplier and controller
    /// abilities are restored even if the skill is dropped mid-use.
    /// </summary>
    protected override void OnWashOff()
    {
        Over();
    }

    public override bool OnConditionCheck()
    {
        return true;
    }

    /// <summary>
    /// Ignored unless idle, so pressing again during startup, active or recovery does not restart
    /// the sequence.
    /// </summary>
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
    /// Restores every controller setting the skill may have changed, including the multiplier back
    /// to 1. The effect check uses Unity's object test, so an effect that was never spawned or was
    /// already nulled is skipped.
    /// </summary>
    private void Over()
    {
        Hlb.Controller.SetHorizontalInputMultiplier(1);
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

    public override bool IgnoreHurt()
    {
        return false;
    }

    /// <summary>
    /// Picks a random presentation angle in [-ra, ra]: with _scatterAngle 20, ra is 10 and a
    /// Random.value of 0.25 gives Mathf.Lerp(-10, 10, 0.25) = -5 degrees. When the 付能_范围增加 perk is
    /// present, its FloatValue replaces _scatterAngle entirely, so per-shot widening has no effect
    /// on the spread.
    /// </summary>
    private void ScatterLogic()
    {
        float ra;
        if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.付能_范围增加, out var logic))
        {
            ra = logic.FloatValue * 0.5f;
        }
        else
        {
            ra = _scatterAngle * 0.5f;
        }

        float angle = Mathf.Lerp(-ra, ra, Random.value);
        _weaponQiang.SetPresentationAngleOffset(angle);
    }

    #region State

    private class State_Empty : State<RlSkill_QiangShoot>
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

    private class State_Startup : State<RlSkill_QiangShoot>
    {
        private float _timer;

        public override void Enter()
        {
            // Slows horizontal input while charging; State_Active's Exit and Over set the
            // multiplier back to 1.
            if (Context.Hlb.HandleSkill.LimitMovementWhenCharging)
            {
                Context.Hlb.Controller.SetHorizontalInputMultiplier(Context.ChargeMoveSpeedDamp);
            }

            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipStartup);
            // Startup lasts the clip length, optionally scaled: a 0.6 s clip with StartUpTimeMul
            // 0.5 waits 0.3 s.
            _timer = Context.ClipStartup.length;

            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.付能_起始时间减少, out var logic))
            {
                _timer = _timer * logic.GetValue("StartUpTimeMul");
            }
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            _timer -= deltaTime;
            if (_timer <= 0)
            {
                // Each volley starts from the minimum spread, and the first shot's offset is
                // rolled here before State_Active fires it.
                Context._scatterAngle = Context.DefaultMinScatterAngle;
                Context.ScatterLogic();

                // Splits qi into whole and fractional parts: a CurrentQi of 2.7 gives qi 2 and a
                // leftQi of about 0.7.
                float totalQi = Context._weaponQiangReloadingBuff.CurrentQi;
                var qi = (int) Context._weaponQiangReloadingBuff.CurrentQi;
                var leftQi = totalQi - qi;
                // One whole qi buys a multi-shot. With 2.7, the counter becomes 2 plus any perk
                // bonuses, and CurrentQi is written back as 1 + 0.7 = 1.7.
                if (qi >= 1)
                {
                    Context._multiShootCounter = MultiShootCount;
                    if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleInt>(StaticDataPkPerk.撒网_增加射击次数, out var logic))
                    {
                        Context._multiShootCounter += logic.IntValue;
                    }

                    if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleInt>(StaticDataPkPerk.撒网_增加射击次数I, out logic))
                    {
                        Context._multiShootCounter += logic.IntValue;
                    }

                    if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleInt>(StaticDataPkPerk.撒网_增加射击次数II, out logic))
                    {
                        Context._multiShootCounter += logic.IntValue;
                    }

                    if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.普攻, out var multiLogic))
                    {
                        Context._multiShootCounter += (int) multiLogic.GetValue("TongTong");
                    }

                    // Only the single whole qi used by this volley is deducted; the fraction is
                    // kept.
                    qi--;
                }
                else
                {
                    // Below one whole qi, the fraction is discarded and the counter is set to 0,
                    // so no extra shots follow. The exception is when Hlb is in its down state
                    // with the 暧昧_昏迷奇增益 or 暧昧_昏迷奇增益I perk; then both leftQi and the counter keep
                    // their current values. Example: a CurrentQi of 0.4 normally becomes 0.
                    var clearLeftQi = true;
                    if (Context.Hlb.IsInDownState() && (PerkSystem.Instance.HasPerk(StaticDataPkPerk.暧昧_昏迷奇增益 )|| PerkSystem.Instance.HasPerk(StaticDataPkPerk.暧昧_昏迷奇增益I)))
                    {
                        clearLeftQi = false;
                    }

                    if (clearLeftQi)
                    {
                        Context._multiShootCounter = 0;
                        leftQi = 0;
                    }
                }

                // Writes the remaining qi back before the first shot; when the fraction is kept
                // and qi is 0, this leaves the value unchanged.
                Context._weaponQiangReloadingBuff.CurrentQi = qi + leftQi;
                ChangeState<State_Active>();
            }
        }
    }

    private class State_Active : State<RlSkill_QiangShoot>
    {
        private float _timer;
        private WeaponQiang _qiang;

        public override void Enter()
        {
            // Fetched anew on each entry from the weapon current at that moment, and used only to
            // clear the angle offset when the volley ends.
            _qiang = Context.Hlb.HandleWeapon.CurrentWeaponCommon.GetComponent<WeaponQiang>();

            _timer = Context.ClipActive.length;

            //SpawnVfx
            Transform vfxSocket = Context._acWeaponCommon.AcBase.EffectSocket;
            // Stored on the skill so that Exit and Over can stop it; Exit nulls it afterwards.
            Context._activeVfx = VfxManager.SpawnEffect(Context.ActiveVfx, vfxSocket.position, vfxSocket.rotation, vfxSocket);
            HyAudio.PostEvent(AK.EVENTS.PLAY_WEAPON_BOW_STAB, Context.Hlb.gameObject);

            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipActive);
            // Fires one shot per entry from the weapon spawn socket along its right axis; the
            // offset rolled by ScatterLogic was set just before.
            Context.CreateLogic_Active.Run(Context.Hlb.AcBase, Context._weaponQiang.SpawnSocket.position, Context._weaponQiang.SpawnSocket.right);

            EventChannelBus.Lib.OnHlbSkillQiangPrimary.Trigger();
        }

        public override void Exit()
        {
            Context._activeVfx.StopAll();
            Context._activeVfx = null;
            Context._canAim = true;
            Context.Hlb.Controller.SetHorizontalInputMultiplier(1);
        }

        public override void Tick(float deltaTime)
        {
            _timer -= deltaTime;
            if (_timer <= 0)
            {
                // Trace with a counter of 2 and a spread of 15 after startup. The first expiry
                // widens the spread to 20 and leaves the counter at 1. The second widens it to 25
                // and leaves the counter at 0. The third expiry finds 0 and goes to recovery, so
                // three active passes run in all.
                if (Context._multiShootCounter >= 1)
                {
                    {
                        Context._scatterAngle += Context.ScatterIncreasePerShoot;
                        // Clamped so a long volley never spreads beyond MaxScatterAngle.
                        Context._scatterAngle = Mathf.Min(MaxScatterAngle, Context._scatterAngle);
                        Context.ScatterLogic();
                    }
                    Context._multiShootCounter -= 1;
                    ChangeState<State_Active>();
                }
                else
                {
                    // Clears the angle offset so the weapon's presentation is straight again once
                    // the volley ends.
                    _qiang.SetPresentationAngleOffset(0);
                    ChangeState<State_Recovery>();
                }
            }
        }
    }

    private class State_Recovery : State<RlSkill_QiangShoot>
    {
        private float _timer;

        public override void Enter()
        {
            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipRecovery);
            // Recovery lasts the recovery clip's length, then State_Empty's Enter runs Over.
            _timer = Context.ClipRecovery.length;
        }

        public override void Exit()
        {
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
