using System;
using System.Collections.Generic;
using EvroVel.Tool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

/// <summary>
/// Runs an execute move as a three-state machine: while idle it picks the executable enemy within
/// reach that lies nearest the mouse and shows a gun sight on it; on activation it freezes the
/// player character, lifts it along a curve while sliding toward the target, drops it onto the
/// target, then deals execute damage and undoes its changes. StartLogic and OverLogic are paired:
/// each setting StartLogic changes on the character is reverted in OverLogic, which is reached only
/// from the falling state. OnAcquire must run before Tick, IsRunning or OnConditionCheck, since it
/// builds the state machine and markers.
/// </summary>
public class RlSkill_Execute : RuntimeLogicSkill
{
    public GameObject GunSightPrefab;
    
    public int DamageNum = 2500;
    public float DamageMaxHpRatio01 = 0.1f;
    public float OverlapRadius = 4f;
    public AnimationCurve RiseAnimationCurve;
    public float RiseDuration = 0.5f;
    public float FallDuration = 0.12f;
    public CreateLogic UnlockCreateLogic;
    public float InvincibleTimeAfterExecute = 0.5f;
    public float BounceSpeedAfterExecute = 15f;
    public float Height = 4f;

    private VfxObject _ultChargingVfx;
    /// <summary>
    /// Written only by State_Empty's tick; read by the condition check, Activate, OverLogic and the
    /// unlock explosion.
    /// </summary>
    private ActorComponentNanShou _pendingExecuteTarget;
    private ExecuteAim _executeAim;

    private StateMachine<RlSkill_Execute> _stateMachine;
    
    /// <summary>
    /// The marker moves in a straight line at constant speed and the character is placed above it
    /// by an arc height each frame.
    /// </summary>
    private Transform _moveMarker;
    private Vector2 _moveMarkerTargetPos;
    private float _moveMarkerSpeed;
    
    /// <summary>
    /// Fixed at the target's socket at activation; it is the camera focus of the execute moment and
    /// the height the fall must reach.
    /// </summary>
    private Transform _targetMarker;

    /// <summary>
    /// Landing time, used for the invincibility window after the execute.
    /// </summary>
    private float _fallingOverTime;

    private VfxObject _vfxTrail;

    private float _lastTimeRunOverLogic;
    /// <summary>
    /// Activation stays blocked for MuteTime seconds after each execute ends.
    /// </summary>
    private const float MuteTime = 0.6f;

    protected override void OnAcquire()
    {
        // All three states are registered before the first ChangeState, and the skill starts idle.
        _stateMachine = new StateMachine<RlSkill_Execute>(this);
        _stateMachine.AddState<State_Empty>();
        _stateMachine.AddState<State_Rising>();
        _stateMachine.AddState<State_Falling>();
        _stateMachine.ChangeState<State_Empty>();
        
        // The sight is created once per acquisition and starts hidden; State_Empty shows it.
        _executeAim = Instantiate(GunSightPrefab).GetComponent<ExecuteAim>();
        _executeAim.Show(false);
        
        _moveMarker = new GameObject("ExecuteMoveMark").transform;
        _targetMarker = new GameObject("ExecuteTargetMark").transform;
    }

    protected override void OnWashOff(){}

    public override bool OnConditionCheck()
    {
        // Activation needs a living target, the idle state and more than 0.6s since the last
        // landing.
        if (_pendingExecuteTarget && _pendingExecuteTarget.AcHp.CurrentHp > 0 &&
            _stateMachine.IsState<State_Empty>() && WbtTree.GeneralTimeSinceLoad - _lastTimeRunOverLogic > MuteTime)
        {
            return true;
        }

        // The refusal bark is heard only without the auto-execute perk.
        if (!HlbHandleSkill.HasAutoExecutePerk(out _))
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_noexecute");
        }
        return false;
    }

    public override void Activate()
    {
        // A downed or stunned character is put back to fine so the move can start.
        if (Hlb.IsInDownState() || Hlb.IsInStunState())
        {
            Hlb.ChangeStateToFine();
        }
        
        Vector2 hlbPosition = Hlb.transform.position;
        Vector2 targetPosition = _pendingExecuteTarget.AcBase.EffectSocket.position;
        Hlb.SetFace((targetPosition.x > hlbPosition.x)
            ? HlbFaceDirEnum.Right
            : HlbFaceDirEnum.Left);

        // From above the target the marker slides level to the target's x and keeps the
        // character's height; from below it aims at the target itself.
        _moveMarkerTargetPos = hlbPosition.y > targetPosition.y
            ? new Vector2(targetPosition.x, hlbPosition.y)
            : targetPosition;
        // Constant speed so the marker covers the distance over rise plus fall; e.g. from (0,5) to
        // a target at (6,0) the marker aims at (6,5), and 6/(0.5+0.12) is about 9.7 units/second.
        _moveMarkerSpeed = (_moveMarkerTargetPos - hlbPosition).magnitude / (RiseDuration + FallDuration);
        
        _moveMarker.position = hlbPosition;
        _targetMarker.position = targetPosition;
        
        StartLogic();
        _stateMachine.ChangeState<State_Rising>();
    }

    public override void Tick(float deltaTime)
    {
        // Delegates to the current state; only the states move the character.
        _stateMachine.Tick(deltaTime);
    }

    public override bool CanAim()
    {
        return true;
    }

    public override bool IsRunning()
    {
        // Any state other than idle counts as running.
        return !_stateMachine.IsState<State_Empty>();
    }

    public override void GetStun()
    {
    }

    public override bool IgnoreHurt()
    {
        // Hurt is ignored throughout the move and for InvincibleTimeAfterExecute seconds after
        // landing.
        if (IsRunning())
        {
            return true;
        }

        if (WbtTree.GeneralTimeSinceLoad - _fallingOverTime < InvincibleTimeAfterExecute)
        {
            return true;
        }

        return false;
    }

    public override bool FixFace()
    {
        // The facing set in Activate stays locked for the whole move.
        return IsRunning();
    }

    void StartLogic()
    {
        // The trail is parented to the centre socket and stopped and cleared in OverLogic.
        _vfxTrail = VfxManager.SpawnEffect(VfxManager.PtrLib.HatDashQi, Hlb.CenterPosition, Quaternion.identity, Hlb.CenterSocket);
        Hlb.HlbPresentation.ShowTrail(true);
        
        _pendingExecuteTarget.BecomeExecutedTarget();
        MomentController.Instance.ChangeToExecuteState(_targetMarker);
        Hlb.Controller.SetFrozen(true);
        Hlb.SetEnableStomp(false);
        Hlb.HlbPresentation.SetRollExecute(true);
        Hlb.Cosplay.Scarf.SetRadiusMultiplier(2f);
    }

    void OverLogic()
    {
        // Unfreezing comes before the bounce so the new upward velocity applies.
        Hlb.Controller.SetFrozen(false);
        Hlb.Controller.InstantlyChangeVelocity(Vector2.up * BounceSpeedAfterExecute);
        Hlb.CreateHuangExplosion();
        _fallingOverTime = WbtTree.GeneralTimeSinceLoad;

        HitBox hlbHitBox = Hlb.AcHit.GetMainHitBox();
        // The target may be gone by landing; then no damage or heat penalty applies, but the event
        // still fires and all cleanup still runs.
        if (_pendingExecuteTarget)
        {
            ActorComponentHp hp = _pendingExecuteTarget.AcHp;
            if (hp.CurrentHp > 0)
            {
                // A locked target also gets the unlock explosion before taking damage.
                if (_pendingExecuteTarget.CurrentLockCount > 0)
                {
                    CreateUnlockExplosion();
                }
                
                // E.g. MaxHp 10000: 2500 + 10000 × 0.1 = 3500, raised to 5250 with the
                // auto-execute perk.
                int damage = (int)(DamageNum + hp.MaxHp * DamageMaxHpRatio01);
                HitHurtEventData data;
                if (HlbHandleSkill.HasAutoExecutePerk(out RlCostumeExecute perkConfig))
                {
                    damage = (int)(damage * 1.5f);
                }
                data = HitHurtEventData.Create(hlbHitBox)
                    .SetDamage(damage, DamageType.HlbBody)
                    .SetContact(hlbHitBox.transform.position, Vector2.down);
                _pendingExecuteTarget.GetExecuted(data);
            }
            
            if (HeatSystem.Instance.Running)
            {
                // Penalty to the character; e.g. injury level 3 costs 300 HP, and level 0 costs
                // nothing.
                int trueDamage = HeatSystem.Instance.GetExecuteInjuryLevel() * 100;
                if (trueDamage > 0)
                {
                    var data = HitHurtEventData.Create(null)
                                .SetDamage(trueDamage)
                                .SetContact(Hlb.CenterPosition, Vector2.up);
                    Hlb.AcHp.HpRunOff(data);
                }
            }
        }
        
        // Fires even when the target is null.
        EventChannelBus.Lib.OnHlbSkillExecute.Trigger(_pendingExecuteTarget);
        
        Hlb.SetEnableStomp(true);
        Hlb.HlbPresentation.ShowTrail(false);
        _vfxTrail.StopAll();
        _vfxTrail = null;
        Hlb.HlbPresentation.SetRollExecute(false);
        Hlb.Controller.ResetNumberOfAirJumpLeft();
        Hlb.Cosplay.Scarf.SetRadiusMultiplier(1f);
        
        // Back to idle before the moment state ends, so targeting resumes on the next tick.
        _stateMachine.ChangeState<State_Empty>();
        
        MomentController.Instance.EndExecuteState();

        _lastTimeRunOverLogic = WbtTree.GeneralTimeSinceLoad;
    }
    
    void CreateUnlockExplosion()
    {
        UnlockCreateLogic.Run(_pendingExecuteTarget.AcBase,
            _pendingExecuteTarget.AcBase.EffectSocket.position,
            Vector2.down,
            onCreated:  o =>
            {
                // The explosion follows the target's socket after it is created.
                o.GetComponent<Explosion>().SetFollow(_pendingExecuteTarget.AcBase.EffectSocket);
            });
    }

    class State_Empty : State<RlSkill_Execute>
    {
        /// <summary>
        /// A target stays selected for 0.5s after the last successful search, so it does not
        /// flicker while briefly unfound.
        /// </summary>
        private float _lastGetTargetTime;
        
        public override void Enter()
        {
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            // Searching happens only in fine, down or stun states; any other state clears the
            // target at once.
            if (Context.Hlb.IsInFineState() || Context.Hlb.IsInDownState() || Context.Hlb.IsInStunState())
            {
                ActorComponentNanShou target = TryGetTarget();
                if (target)
                {
                    Context._pendingExecuteTarget = target;
                    _lastGetTargetTime = WbtTree.GeneralTimeSinceLoad;
                }
                else if (WbtTree.GeneralTimeSinceLoad - _lastGetTargetTime > 0.5f)
                {
                    Context._pendingExecuteTarget = null;
                }
            }
            else
            {
                Context._pendingExecuteTarget = null;
            }

            // A kept target that can no longer be executed is dropped even within the grace
            // period.
            if (Context._pendingExecuteTarget && !Context._pendingExecuteTarget.CanBeExecuted)
            {
                Context._pendingExecuteTarget = null;
            }

            // The sight follows the target's socket only while the target still has HP.
            if (Context._pendingExecuteTarget && Context._pendingExecuteTarget.AcHp.CurrentHp > 0)
            {
                Context._executeAim.Show(true);
                Context._executeAim.SetTarget(Context._pendingExecuteTarget.AcBase.EffectSocket);
            }
            else
            {
                Context._executeAim.Show(false);
            }
        }

        /// <summary>
        /// Reused and cleared on every search.
        /// </summary>
        private List<ActorComponentBase> _detectList = new List<ActorComponentBase>();
        
        private ActorComponentNanShou TryGetTarget()
        {
            float radius = Context.OverlapRadius;
            if (HlbHandleSkill.HasAutoExecutePerk(out RlCostumeExecute perkConfig))
            {
                // With the perk the radius scales; e.g. 4 with RadiusMul 1.5 gives 6.
                radius *= perkConfig.RadiusMul;
            }
            
            _detectList.Clear();
            ActorUtil.OverlapActorBase((Vector2)Context.Hlb.transform.position, radius, ActorType.Enemy,
                (acBase, _) =>
                {
                    var s = acBase.GetComponent<ActorComponentNanShou>();
                    if (!s.EnableNanShou){return;}
                    if (!s.CanBeExecuted){return;}
                    if(!s.IsNanShou){return;}
                    if (s.AcHp.CurrentHp == 0){return;}
                    if (!Utility.CheckIsInScreen(acBase, -0.05f)){return;}
                    // Contains keeps each actor once even if the overlap reports it more than
                    // once.
                    if (!_detectList.Contains(acBase))
                    {
                        _detectList.Add(acBase);
                    }
                });

            ActorComponentNanShou result = null;
            float minDistance = float.MaxValue;
            // The winner is the candidate nearest the mouse world position, not the one nearest
            // the character; null when none qualify.
            Vector2 aim = HyInputManager.CurrentMouseWorldPos;
            foreach (ActorComponentBase actor in _detectList)
            {
                float dis = Vector2.Distance(aim, actor.EffectSocket.position);
                if (dis < minDistance)
                {
                    minDistance = dis;
                    result = actor.GetComponent<ActorComponentNanShou>();
                }
            }
            
            return result;
        }
    }

    class State_Rising : State<RlSkill_Execute>
    {
        private float _timer;
        
        public override void Enter()
        {
            _timer = 0f;
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            // Time advances by the moment delta rather than the deltaTime argument.
            _timer += WbtTree.MomentDeltaTime;

            Context._moveMarker.position =
                Vector2.MoveTowards(Context._moveMarker.position, Context._moveMarkerTargetPos,
                    Context._moveMarkerSpeed * WbtTree.MomentDeltaTime);
            Transform t = Context.Hlb.transform;
            // Arc height follows the curve over normalized time; e.g. at 0.25s of a 0.5s rise it
            // is Height × curve(0.5).
            float height = Context.Height * Context.RiseAnimationCurve.Evaluate(_timer / Context.RiseDuration);
            t.position = Context._moveMarker.position + Vector3.up * height;

            // Falling then starts from full Height, since its timer resets on Enter.
            if (_timer >= Context.RiseDuration)
            {
                this.ChangeState<State_Falling>();
                return;
            }
        }
    }

    class State_Falling : State<RlSkill_Execute>
    {
        private float _timer;
        
        public override void Enter()
        {
            _timer = 0f;
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            _timer += WbtTree.MomentDeltaTime;

            Context._moveMarker.position =
                Vector2.MoveTowards(Context._moveMarker.position, Context._moveMarkerTargetPos,
                    Context._moveMarkerSpeed * WbtTree.MomentDeltaTime);
            Transform t = Context.Hlb.transform;
            // Linear drop; e.g. 4/0.12 is about 33.3 units/second, reaching the marker at
            // FallDuration and continuing below it.
            float speed = Context.Height / Context.FallDuration;
            float height = Context.Height - _timer * speed;
            t.position = Context._moveMarker.position + Vector3.up * height;

            Vector2 targetPos = Context._targetMarker.position;
            Vector2 hlbPos = t.position;
            // Landing is judged against the target's height, not the marker's; when the marker
            // stayed level above the target, the character drops below the marker until its y is
            // at or under the target's.
            if (targetPos.y - hlbPos.y >= 0)
            {
                Context.OverLogic();
            }
        }
    }
}
