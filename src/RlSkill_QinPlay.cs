/*
 * Runs the qin's primary attack as a four-state cycle: idle, startup, active and recovery.
 * Activate leaves idle only when the skill is idle, and Tick drives the state machine. The startup
 * and recovery states each wait for the length of their animation clip. On entering the active
 * state, Shoot spends all of the reloading buff's qi, plus any extra qi, as projectiles through
 * CreateLogic_Active. The active state moves on once the spawn callback has run once per
 * projectile. Returning to idle calls Over, which re-enables the controller's movement abilities,
 * stops the effect and plays the idle clip.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

/// <summary>
/// 弦琴 主技能 弦琴攻击
/// </summary>
public class RlSkill_QinPlay : RuntimeLogicSkill
{
    /// <summary>
    /// 攻击动画
    /// </summary>
    public AnimationClip ClipIdle;

    /// <summary>
    /// Played when the startup state is entered; the clip's length is how long startup lasts before
    /// the active state begins.
    /// </summary>
    public AnimationClip ClipStartup;

    public AnimationClip ClipActive;

    /// <summary>
    /// Played when the recovery state is entered; its length is how long recovery lasts before the
    /// skill returns to idle.
    /// </summary>
    public AnimationClip ClipRecovery;

    /// <summary>
    /// Shoot reconfigures this on every cast: item count, speed range, interval between shots, one
    /// item per shot, muzzle and direction flip.
    /// </summary>
    public CreateLogic CreateLogic_Active;

    /// <summary>
    /// Returned by CanAim. Over and the active state's Exit set it to true.
    /// </summary>
    private bool _canAim;

    private StateMachine<RlSkill_QinPlay> _stateMachine;

    public VfxPtrSO ActiveVfx;
    private VfxObject _activeVfx;

    /// <summary>
    /// Passed to CreateLogic_Active and then flipped on each Shoot, so consecutive casts alternate
    /// their spread direction.
    /// </summary>
    private bool _reverseDividedDir;

    private ActorComponentWeaponAnimator _acWeaponAnimator;
    private ActorComponentWeaponCommon _acWeaponCommon;
    private ActorComponentBase _acBase;
    private WeaponQin _weaponQin;

    /// <summary>
    /// Qi source found in OnAcquire. OnConditionCheck reads it, and Shoot empties both its
    /// CurrentQi and its ExtraQi.
    /// </summary>
    private RlWeaponQinReloading _weaponQinReloadingBuff;

    /// <summary>
    /// Projectile speed range, before the perk bonus that Shoot adds to both ends.
    /// </summary>
    public float DefaultSpeedMin = 8;
    public float DefaultSpeedMax = 10;

    /// <summary>
    /// Weapon components are taken from the weapon held at acquire time. Changing to the empty
    /// state runs Over at once, so the controller abilities, aim flag and idle clip start in their
    /// resting state.
    /// </summary>
    protected override void OnAcquire()
    {
        _acWeaponCommon = Hlb.HandleWeapon.CurrentWeaponCommon;
        _acWeaponAnimator = _acWeaponCommon.GetComponent<ActorComponentWeaponAnimator>();
        _acBase = _acWeaponCommon.GetComponent<ActorComponentBase>();
        _weaponQin = _acWeaponCommon.GetComponent<WeaponQin>();

        _stateMachine = new StateMachine<RlSkill_QinPlay>(this);
        _stateMachine.AddState<State_Empty>();
        _stateMachine.AddState<State_Startup>();
        _stateMachine.AddState<State_Active>();
        _stateMachine.AddState<State_Recovery>();
        _stateMachine.ChangeState<State_Empty>();

        // 使用劲气
        Hlb.AcBuff.TryGetBuffLogic(StaticDataPkBuff.WeaponQinReloading, out _weaponQinReloadingBuff);
    }

    protected override void OnWashOff()
    {
        Over();
    }

    /// <summary>
    /// The skill is usable only while the reloading buff holds at least one whole point of qi.
    /// </summary>
    public override bool OnConditionCheck()
    {
        if (_weaponQinReloadingBuff.CurrentQi < 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Presses made while any non-idle state runs are ignored, so a cast cannot restart midway.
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
    /// Shared reset run each time the empty state is entered, including from OnWashOff. It stops
    /// the active effect only if one is still alive.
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
    /// Fires every stored qi point as one projectile, then calls complete after the spawn callback
    /// has counted down all of them.
    /// </summary>
    private void Shoot(System.Action complete)
    {
        EventChannelBus.Lib.OnHlbSkillQinPrimary.Trigger();
        // Each qi pool is truncated separately before summing. For example, CurrentQi 7.6 and
        // ExtraQi 2.9 give 7 + 2 = 9 projectiles.
        int shotCount = (int)_weaponQinReloadingBuff.CurrentQi + (int)_weaponQinReloadingBuff.ExtraQi;
        _weaponQinReloadingBuff.ExtraQi = 0;
        int shot = shotCount / 1;
        // The spawns are spread over about 0.3 seconds in total. With 9 projectiles the interval
        // is 0.3 / 9 ≈ 0.033 s.
        float timeInterval = 0.3f / shot;
        CreateLogic_Active.OverrideItemCount(shotCount);
        _weaponQinReloadingBuff.CurrentQi = 0;
        float min = DefaultSpeedMin;
        // The perk's "Speed" value shifts both bounds by the same amount. For example, 8–10 with a
        // bonus of 3 becomes 11–13.
        float max = DefaultSpeedMax;
        // 璀璨今朝
        if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.WeaponQinExplode, out var delta))
        {
            float value = delta.GetValue("Speed");
            min += value;
            max += value;
        }

        CreateLogic_Active.OverrideVelocityMagnitude(min, max);
        CreateLogic_Active.OverrideTimeIntervalPerShot(timeInterval);
        CreateLogic_Active.OverrideTimeMaxItemCountPerShot(1);
        CreateLogic_Active.OverrideReverseDividedDir(_reverseDividedDir);
        // The current value is applied first and then toggled for the next cast.
        _reverseDividedDir = !_reverseDividedDir;
        Transform muzzle = _weaponQin.SpawnSocket;
        CreateLogic_Active.SetMuzzle(muzzle);
        // The callback receives each spawned object. If the music-note tracking buff has a target,
        // the object's BulletMusicNote component is steered toward that hurt box.
        CreateLogic_Active.Run(Hlb.AcBase, muzzle.position, muzzle.right, o =>
        {
            // 玉璧琤琮
            if (Hlb.AcBuff.TryGetBuffLogic(StaticDataPkBuff.MusicNoteTrackForHlb, out RlMusicNoteTrackForHlb p) && p.TargetHurtBox)
            {
                o.GetComponent<BulletMusicNote>().SetToHurtBoxAttractedState(p.TargetHurtBox);
            }
            _acWeaponAnimator.PlayAnimationClip(ClipActive);
            // The counter started at the projectile count, so complete runs on the last spawn. The
            // active clip is replayed on every spawn.
            if (--shot == 0)
            {
                complete();
            }
        });
    }

    /// <summary>
    /// Idle state. Entering it performs the full reset through Over.
    /// </summary>
    private class State_Empty : State<RlSkill_QinPlay>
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

    /// <summary>
    /// Waits out the startup clip. It counts down the clip's length in Tick deltas and then
    /// switches to the active state.
    /// </summary>
    private class State_Startup : State<RlSkill_QinPlay>
    {
        private float _timer;

        public override void Enter()
        {
            Context._acWeaponAnimator.PlayAnimationClip(Context.ClipStartup);
            // The timer is reloaded on every entry, so each cast waits the full clip length.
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

    /// <summary>
    /// Spawns the effect parented to the weapon's effect socket, fires through Shoot and leaves for
    /// recovery once Shoot's completion callback has run.
    /// </summary>
    private class State_Active : State<RlSkill_QinPlay>
    {
        private WeaponQin _qin;
        private bool _over;

        public override void Enter()
        {
            _qin = Context.Hlb.HandleWeapon.CurrentWeaponCommon.GetComponent<WeaponQin>();
            Transform spawnSocket = Context._acWeaponCommon.AcBase.EffectSocket;
            Context._activeVfx = VfxManager.SpawnEffect(Context.ActiveVfx,
                spawnSocket.position, spawnSocket.rotation,
                spawnSocket);
            // Cleared before Shoot so that the completion callback is the only thing that can set
            // it for this cast.
            _over = false;
            Context.Shoot(() =>
            {
                _over = true;
            });
        }

        /// <summary>
        /// Stops and forgets the effect so that Over, run later from the empty state, finds no live
        /// effect to stop.
        /// </summary>
        public override void Exit()
        {
            Context._activeVfx.StopAll();
            Context._activeVfx = null;
            Context._canAim = true;
        }

        public override void Tick(float deltaTime)
        {
            if (_over)
            {
                ChangeState<State_Recovery>();
            }
        }
    }

    /// <summary>
    /// Plays the recovery clip and returns to idle after its length has elapsed.
    /// </summary>
    private class State_Recovery : State<RlSkill_QinPlay>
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
}
