/*
 * Axe throw skill driven by a four-state machine: Empty, Startup, Active and Recovery, with each
 * timed state lasting the length of its animation clip. Activate moves from Empty to Startup.
 * Active throws the axe through CreateLogic_Active, hides the weapon's axe head and records the
 * spawned HuangAxe. Back in Empty, AxeControlLogic drains qi while the axe tracks or returns,
 * forces a return when qi runs out or the key is pressed again, and restores the head once the axe
 * is caught. OnAcquire builds the machine, so it must run before Activate or Tick.
 */
using ALRARO.VeldaRia;
using UnityEngine;

public class RlSkill_AxeShoot : RuntimeLogicSkill
{
    public AnimationClip ClipIdle;
    public AnimationClip ClipStartup;
    public AnimationClip ClipActive;
    public AnimationClip ClipRecovery;

    public VfxPtrSO ActiveVfx;

    public CreateLogic CreateLogic_Active;

    public float QiCostPerSecond = 25;

    private bool _canAim;

    private StateMachine<RlSkill_AxeShoot> _stateMachine;

    private VfxObject _activeVfx;

    private ActorComponentWeaponAnimator _acWeaponAnimator;
    private ActorComponentWeaponCommon _acWeaponCommon;
    private ActorComponentBase _acBase;
    private WeaponAxe _weaponAxe;
    private RlWeaponAxeReloading _weaponAxeReloadingBuff;
    private HuangAxe _huangAxe;

    #region StateMachine

    /// <summary>
    /// Caches components from the weapon equipped at acquire time. The states and Over use these
    /// cached references.
    /// </summary>
    protected override void OnAcquire()
    {
        _acWeaponCommon = Hlb.HandleWeapon.CurrentWeaponCommon;
        _acWeaponAnimator = _acWeaponCommon.GetComponent<ActorComponentWeaponAnimator>();
        _acBase = _acWeaponCommon.GetComponent<ActorComponentBase>();
        _weaponAxe = _acWeaponCommon.GetComponent<WeaponAxe>();

        _stateMachine = new StateMachine<RlSkill_AxeShoot>(this);
        _stateMachine.AddState<State_Empty>();
        _stateMachine.AddState<State_Startup>();
        _stateMachine.AddState<State_Active>();
        _stateMachine.AddState<State_Recovery>();

        // Entering Empty calls Over, which plays ClipIdle through _acWeaponAnimator, so the
        // component lookups above must come first.
        _stateMachine.ChangeState<State_Empty>();
        // This reloading buff supplies the qi that AxeControlLogic drains while the axe is out.
        Hlb.AcBuff.TryGetBuffLogic(StaticDataPkBuff.WeaponAxeReloading, out _weaponAxeReloadingBuff);
        
        // Added here and removed in OnWashOff. The handler turns the axe head back on when the
        // stage is destroyed.
        EventChannelBus.Lib.OnStageDestroy.AddListener(OnStageDestroy);
    }

    protected override void OnWashOff()
    {
        EventChannelBus.Lib.OnStageDestroy.RemoveListener(OnStageDestroy);
        // Over restores movement and aiming before any live axe is despawned.
        Over();
        if (_huangAxe && AlraroPool.IsPoolSpawnedActiveGo(_huangAxe.gameObject))
        {
            _huangAxe.Despawn();
        }
    }

    private void OnStageDestroy(EventChannelSO obj)
    {
        _weaponAxe.SetAxeHeadOn(true);
    }

    #endregion

    #region SkillManager

    /// <summary>
    /// Refuses activation while a thrown axe is still an active pooled object, so a second throw
    /// can only start after the first is caught or despawned.
    /// </summary>
    public override bool OnConditionCheck()
    {
        // 已经发射了就按下无效
        return !(_huangAxe && AlraroPool.IsPoolSpawnedActiveGo(_huangAxe.gameObject));
    }

    public override void Activate()
    {
        // Presses during Startup, Active or Recovery are ignored.
        if (_stateMachine.IsState<State_Empty>() == false) return;

        _stateMachine.ChangeState<State_Startup>();
    }

    public override void Tick(float deltaTime)
    {
        _stateMachine.Tick(deltaTime);
    }

    #endregion

    /// <summary>
    /// Called only from State_Empty's Tick, so qi drain, recall and catching start only after
    /// Recovery ends.
    /// </summary>
    private void AxeControlLogic(float deltaTime)
    {
        if (_huangAxe && AlraroPool.IsPoolSpawnedActiveGo(_huangAxe.gameObject))
        {
            if (_huangAxe.CurrentState == HuangAxe.State.Track)
            {
                // Drain scales with frame time. For example, at 25 per second a 0.02 s frame
                // removes 0.5 qi.
                _weaponAxeReloadingBuff.ChangeQi(-QiCostPerSecond * deltaTime);
                if (_weaponAxeReloadingBuff.CurrentQi <= 0)
                {
                    _huangAxe.ForceReturn();
                    return;
                }

                // 再次按下斧头技能，斧头会开始返回
                if (HyInputManager.GetSkillKey(CurrentSkillSlot, GetKeyType))
                {
                    _huangAxe.ForceReturn();
                    return;
                }
            }
            else if (_huangAxe.CurrentState == HuangAxe.State.Return)
            {
                _weaponAxeReloadingBuff.ChangeQi(-QiCostPerSecond * deltaTime);
                var distance = ((Vector2)_weaponAxe.SpawnSocket.position - (Vector2)_huangAxe.transform.position).magnitude;
                // The distance is measured in 2D, ignoring z. Within 0.3 units of the spawn
                // socket, the axe is despawned and the head reappears, and that despawn also lets
                // OnConditionCheck allow a new throw.
                if (distance < 0.3f)
                {
                    _huangAxe.Despawn();
                    _weaponAxe.SetAxeHeadOn(true);
                    HyAudio.PostEvent(AK.EVENTS.PLAY_AXEBACK, Hlb.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Resets every controller ability and the input multiplier that the skill may have changed,
    /// stops the active effect if one exists, re-enables aiming and returns the weapon to its idle
    /// clip. Runs on entering Empty and on wash off.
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
        return _stateMachine.IsState<State_Empty>() == false;
    }

    public override void GetStun()
    {
    }

    public override bool IgnoreHurt()
    {
        return false;
    }

    #region State

    /// <summary>
    /// Resting state. Entering it cleans up through Over, and each tick runs the handling for an
    /// axe in flight.
    /// </summary>
    private class State_Empty : State<RlSkill_AxeShoot>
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
            Context.AxeControlLogic(deltaTime);
        }
    }

    private class State_Startup : State<RlSkill_AxeShoot>
    {
        private float _timer;

        /// <summary>
        /// Input is slowed to a third only when the skill handler limits movement while charging.
        /// Active's Exit and Over set it back to 1.
        /// </summary>
        public override void Enter()
        {
            if (Context.Hlb.HandleSkill.LimitMovementWhenCharging)
            {
                Context.Hlb.Controller.SetHorizontalInputMultiplier(0.33f);
            }

            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipStartup);
            // The state lasts as long as the startup clip. For example, a 0.4 s clip switches to
            // Active once 0.4 s of ticks have been subtracted.
            _timer = Context.ClipStartup.length;
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            _timer -= deltaTime;
            // Any negative leftover time is not carried into the next state.
            if (_timer <= 0)
            {
                ChangeState<State_Active>();
            }
        }
    }

    private class State_Active : State<RlSkill_AxeShoot>
    {
        private float _timer;

        /// <summary>
        /// Looked up from the weapon equipped at Enter and used only to hide its axe head. The
        /// throw origin below uses the context's cached WeaponAxe.
        /// </summary>
        private WeaponAxe _weaponAxe;

        public override void Enter()
        {
            EventChannelBus.Lib.OnHlbSkillAxeSecondary.Trigger();

            _weaponAxe = Context.Hlb.HandleWeapon.CurrentWeaponCommon.GetComponent<WeaponAxe>();

            _timer = Context.ClipActive.length;

            var socket = Context._acWeaponCommon.AcBase.EffectSocket;
            Context._activeVfx = VfxManager.SpawnEffect(Context.ActiveVfx,
                socket.position,
                socket.rotation,
                socket);

            HyAudio.PostEvent(AK.EVENTS.PLAY_WEAPON_BOW_STAB, Context.Hlb.gameObject);
            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipActive);

            // The CreateHuangAxe callback stores the spawned object's HuangAxe on the context.
            // OnConditionCheck, AxeControlLogic and OnWashOff all work from that reference.
            Context.CreateLogic_Active.Run(
                Context.Hlb.AcBase,
                Context._weaponAxe.SpawnSocket.position,
                Context._weaponAxe.SpawnSocket.right,
                CreateHuangAxe);

            _weaponAxe.SetAxeHeadOn(false);
        }

        public override void Exit()
        {
            // Clearing the reference makes the null check in Over skip this effect later.
            Context._activeVfx.StopAll();
            Context._activeVfx = null;

            // Restores full input speed, undoing Startup's slowdown before Recovery begins.
            Context._canAim = true;
            Context.Hlb.Controller.SetHorizontalInputMultiplier(1);
        }

        public override void Tick(float deltaTime)
        {
            _timer -= deltaTime;
            if (_timer <= 0)
            {
                ChangeState<State_Recovery>();
            }
        }

        private void CreateHuangAxe(GameObject o)
        {
            Context._huangAxe = o.GetComponent<HuangAxe>();
        }
    }

    private class State_Recovery : State<RlSkill_AxeShoot>
    {
        private float _timer;

        public override void Enter()
        {
            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipRecovery);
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
