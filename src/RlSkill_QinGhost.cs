/*
 * Runs a single shot for the Qin weapon as a four-state machine that Tick drives. Activate moves
 * from State_Empty to State_Startup, which waits out the startup clip. State_Active then spawns an
 * effect, plays the active clip and calls Shoot once, and State_Recovery waits out its clip before
 * State_Empty's Enter calls Over. No controller setting is touched, so Over only stops a leftover
 * effect and plays the idle clip, and aiming stays allowed throughout.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlSkill_QinGhost : RuntimeLogicSkill
{
    public AnimationClip ClipIdle;
    public AnimationClip ClipStartup;
    public AnimationClip ClipActive;
    public AnimationClip ClipRecovery;
    public CreateLogic CreateLogic_Active;

    private StateMachine<RlSkill_QinGhost> _stateMachine;

    public VfxPtrSO ActiveVfx;
    private VfxObject _activeVfx;

    private ActorComponentWeaponAnimator _acWeaponAnimator;
    private ActorComponentWeaponCommon _acWeaponCommon;
    private ActorComponentBase _acBase;

    private WeaponQin _weaponQin;

    /// <summary>
    /// Caches the components of the weapon current at acquisition, registers the four states and
    /// starts in State_Empty.
    /// </summary>
    protected override void OnAcquire()
    {
        _acWeaponCommon = Hlb.HandleWeapon.CurrentWeaponCommon;
        _acWeaponAnimator = _acWeaponCommon.GetComponent<ActorComponentWeaponAnimator>();
        _acBase = _acWeaponCommon.GetComponent<ActorComponentBase>();
        _weaponQin = _acWeaponCommon.GetComponent<WeaponQin>();
        _stateMachine = new StateMachine<RlSkill_QinGhost>(this);
        _stateMachine.AddState<State_Empty>();
        _stateMachine.AddState<State_Startup>();
        _stateMachine.AddState<State_Active>();
        _stateMachine.AddState<State_Recovery>();
        _stateMachine.ChangeState<State_Empty>();
    }

    protected override void OnWashOff()
    {
    }

    public override bool OnConditionCheck()
    {
        return true;
    }

    /// <summary>
    /// Ignored unless idle, so a new shot cannot start before recovery ends.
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
    /// The effect is checked with Unity's object test, so one already stopped and nulled by
    /// State_Active's Exit is skipped.
    /// </summary>
    private void Over()
    {
        if (_activeVfx)
        {
            _activeVfx.StopAll();
        }

        _acWeaponAnimator.PlayAnimationClip(ClipIdle);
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

    public override bool IgnoreHurt()
    {
        return false;
    }

    /// <summary>
    /// Raises OnHlbSkillQinSecondary, then runs CreateLogic_Active from the weapon spawn socket
    /// along its right axis, passing a callback that plays ClipActive again.
    /// </summary>
    private void Shoot()
    {
        EventChannelBus.Lib.OnHlbSkillQinSecondary.Trigger();
        Transform socket = _weaponQin.SpawnSocket;
        CreateLogic_Active.Run(Hlb.AcBase, socket.position, socket.right, o => { _acWeaponAnimator.PlayAnimationClip(ClipActive); });
    }

    #region State

    private class State_Empty : State<RlSkill_QinGhost>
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

    private class State_Startup : State<RlSkill_QinGhost>
    {
        private float _timer;

        public override void Enter()
        {
            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipStartup);
            _timer = Context.ClipStartup.length;
        }

        public override void Exit()
        {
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

    private class State_Active : State<RlSkill_QinGhost>
    {
        private WeaponQin _qin;
        private float _timer;

        public override void Enter()
        {
            _qin = Context.Hlb.HandleWeapon.CurrentWeaponCommon.GetComponent<WeaponQin>();

            // Active lasts exactly the active clip's length, and Shoot happens once at entry
            // rather than on each tick.
            _timer = Context.ClipActive.length;

            //SpawnVfx
            Transform vfxSocket = Context._acWeaponCommon.AcBase.EffectSocket;
            Context._activeVfx = VfxManager.SpawnEffect(Context.ActiveVfx, vfxSocket.position, vfxSocket.rotation, vfxSocket);

            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipActive);
            Context.Shoot();
        }

        public override void Exit()
        {
            // Stops and drops the effect, so Over finds nothing left to stop.
            Context._activeVfx.StopAll();
            Context._activeVfx = null;
        }

        public override void Tick(float deltaTime)
        {
            _timer -= deltaTime;
            if (_timer <= 0)
            {
                ChangeState<State_Recovery>();
            }
        }
    }

    private class State_Recovery : State<RlSkill_QinGhost>
    {
        private float _timer;

        public override void Enter()
        {
            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipRecovery);
            // Waits out the recovery clip's length, then returns to State_Empty.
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
