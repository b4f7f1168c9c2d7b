/*
 * Drives a pooled 2D beam stretched between two followed transforms through a small state machine.
 * Awake builds the warning, active and despawn states. OnSpawn starts the effects and sound, then
 * enters the warning state or goes straight to the active state. FixedUpdate ticks the current
 * state. SetFollow must supply both end points after spawning, because every state tick first
 * despawns the beam when either follow is missing or inactive, or when the creator's HP has
 * reached zero. While active, the beam re-fits its transform to the two points each tick and,
 * every HitInterval, sends each overlapping hurt box through Apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AK.Wwise;
using EvroVel;
using EvroVel.Tool;
using Lean.Pool;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;
using Object = UnityEngine.Object;

public class Laser : MonoBehaviour, IPoolable
{
    /// <summary>
    /// Added to the target's ActorComponentBuff only when the hurt box has ReceiveDamage set; null
    /// skips buffing.
    /// </summary>
    public StaticDataBuff CarriedBuff;
    public DamageType DamageType;
    /// <summary>
    /// Copied into the hit component in Awake, so edits made after Awake do not change which actors
    /// are hit.
    /// </summary>
    public ActorType[] HitActorType = { ActorType.Enemy, ActorType.Hlb };
    /// <summary>
    /// Minimum seconds of WbtTree.GeneralTimeSinceLoad between two overlap passes in the active
    /// state; at zero a pass runs on every fixed tick where time advanced.
    /// </summary>
    public float HitInterval;
    /// <summary>
    /// Apply skips any hurt box whose surface type is not listed here, giving it no buff and no
    /// damage.
    /// </summary>
    public BoxSurfaceType[] CheckBoxSurfaceType = { BoxSurfaceType.Flesh };

    public VfxPtrSO Vfx;

    [FormerlySerializedAs("HitChainPrefab")]
    public GameObject ActiveChainPrefab;

    public GameObject WarningChainPrefab;

    /// <summary>
    /// RefreshTransform uses this as the local Y scale, while the X scale is the distance between
    /// the two follow points.
    /// </summary>
    public float Width = 0.3f;

    /// <summary>
    /// Seconds spent in the warning state; zero or less makes OnSpawn go straight to the active
    /// state.
    /// </summary>
    public float WarningTime = 0.5f;

    /// <summary>
    /// Seconds the active state lasts before the beam despawns itself.
    /// </summary>
    public float ActiveTime = 1;

    /// <summary>
    /// Passed to HpRunOff for every applied hurt box; zero or less skips it.
    /// </summary>
    public int RunOffDamage = 100;

    /// <summary>
    /// Damage of the regular hit that carries a contact velocity; zero or less skips it.
    /// </summary>
    public int HitDamage = 100;

    public float HitSpeed = 10.0f;

    public event Action<ActorComponentBuff> OnAddBuff;

    public event Action<HurtBox> OnApplyComplete;

    public AK.Wwise.Event Sfx;
    private VfxObject _startVo;
    private VfxObject _endVo;

    private ActorComponentHit _acHit;

    private Transform _startFollow;
    private Transform _endFollow;

    private float _lastHitTime;

    private StateMachine<Laser> _stateMachine;

    private ChainEffect _warningChain;
    private ChainEffect _activeChain;
    private ActorComponentCreatable _acCreatable;

    private void Awake()
    {
        _acCreatable = GetComponent<ActorComponentCreatable>();

        _acHit = GetComponent<ActorComponentHit>();
        _acHit.SetTargetActorType(HitActorType);
        _acHit.SetIgnoreOwnerIfExist(true);

        _stateMachine = new StateMachine<Laser>(this);
        _stateMachine.AddState<StateWarning>();
        _stateMachine.AddState<StateActive>();
        _stateMachine.AddState<StateDespawn>();
        // Starting in warning gives the machine a current state before the first tick; OnSpawn
        // picks the state again on every spawn.
        _stateMachine.ChangeState<StateWarning>();
    }

    private void FixedUpdate()
    {
        _stateMachine.Tick(WbtTree.GeneralFixedDeltaTime);
    }

    /// <summary>
    /// Handles one hurt box found by an overlap pass. It returns false only when the surface type
    /// is filtered out. Otherwise it applies the buff, the run-off damage and the hit damage in
    /// that order, each of them optional, and then raises OnApplyComplete.
    /// </summary>
    private bool Apply(HurtBox hurtBox)
    {
        if (!CheckBoxSurfaceType.Contains(hurtBox.BoxSurfaceType))
        {
            return false;
        }

        if (CarriedBuff && hurtBox.ReceiveDamage)
        {
            var actorComponentBuff = hurtBox.AcHurt.GetComponent<ActorComponentBuff>();
            actorComponentBuff.AddBuff(CarriedBuff);
            OnAddBuff?.Invoke(actorComponentBuff);
        }

        if (RunOffDamage > 0)
        {
            var runOffHitHurtEventData = HitHurtEventData.Create().SetDamage(RunOffDamage, DamageType);
            hurtBox.AcHurt.GetComponent<ActorComponentHp>().HpRunOff(runOffHitHurtEventData);
        }
        
        if (HitDamage > 0)
        {
            var hitBoxPos = transform;
            var otherHurtBoxPos = hurtBox.transform.position;
            // The push direction runs from the beam origin, which RefreshTransform keeps at the
            // start follow, to the hurt box, flattened to 2D. Example: origin (0,0) and box (3,4)
            // give (0.6,0.8), and HitSpeed 10 gives a contact velocity of (6,8). A box exactly at
            // the origin normalizes to a zero vector.
            var dir = (Vector2)(otherHurtBoxPos - hitBoxPos.position);
            dir.Normalize();
            var hitHurtEventData = HitHurtEventData.Create().SetDamage(HitDamage, DamageType).SetContact(otherHurtBoxPos, dir * HitSpeed);
            hurtBox.GetHurt(hitHurtEventData);
        }

        OnApplyComplete?.Invoke(hurtBox);
        return true;
    }

    /// <summary>
    /// When _endFollow is not set yet, the end effect starts at the laser position until SetFollow runs.
    /// </summary>
    public void OnSpawn()
    {
        var myTransform = transform;
        // Effects exist only when Vfx is set; SetFollow and ForceDespawn check both handles before
        // using them.
        if (Vfx)
        {
            _startVo = VfxManager.SpawnEffect(Vfx, myTransform.position, Quaternion.identity);
            _endVo = VfxManager.SpawnEffect(Vfx, _endFollow ? _endFollow.position : myTransform.position, Quaternion.identity);
        }
        
        HyAudio.PostEvent(Sfx, gameObject);

        if (WarningTime > 0)
        {
            _stateMachine.ChangeState<StateWarning>();
            return;
        }
        _stateMachine.ChangeState<StateActive>();
    }

    public void OnDespawn()
    {
    }

    /// <summary>
    /// Stores both follow targets and attaches the start and end effects to them. A target's
    /// position is read only when the matching effect exists, so null targets fail here only in
    /// that case.
    /// </summary>
    public void SetFollow(Transform startFollow, Transform endFollow)
    {
        _startFollow = startFollow;
        if (_startVo)
        {
            _startVo.SetupFollow(startFollow.position, Quaternion.identity, _startFollow, false);
        }

        _endFollow = endFollow;
        if (_endVo)
        {
            _endVo.SetupFollow(_endFollow.position, Quaternion.identity, _endFollow, false);
        }
    }

    /// <summary>
    /// Zero scale hides the beam at once. The method then stops the effects, clears the follows and
    /// tells both chains to fade out at speed 5. Finally it hands the object to the pool with a 0.5
    /// argument and parks the machine in the idle despawn state, so no further checks or hits run.
    /// </summary>
    private void ForceDespawn()
    {
        transform.localScale = Vector3.zero;
        if (_startVo)
        {
            _startVo.StopAll();
            _startVo = null;
        }

        if (_endVo)
        {
            _endVo.StopAll();
            _endVo = null;
        }

        _startFollow = null;
        _endFollow = null;
        if (_warningChain)
        {
            _warningChain.ShowLoop(false, 5);
        }

        if (_activeChain)
        {
            _activeChain.ShowLoop(false, 5);
        }

        AlraroPool.Despawn(gameObject, 0.5f);
        _stateMachine.ChangeState<StateDespawn>();
    }

    private bool IsFollowLost()
    {
        // Uses activeSelf, so a follow object whose parent is inactive still counts as present.
        return !_startFollow || !_startFollow.gameObject.activeSelf || !_endFollow || !_endFollow.gameObject.activeSelf;
    }

    private bool IsOwnerHpZero()
    {
        // True only when an owner exists, has an HP component and its CurrentHp is at or below
        // zero; a beam with no owner never despawns for this reason.
        if (_acCreatable.Owner && _acCreatable.Owner.GetComponent<ActorComponentHp>() is var hp && hp && hp.CurrentHp <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Places the beam at the start follow, turns its X axis toward the end follow and scales X by
    /// the gap length. Example: start (0,0) and end (4,3) give a length of 5 and a scale of (5,
    /// Width, 1). Both follows must exist, which each state tick checks first.
    /// </summary>
    private void RefreshTransform()
    {
        var myTransform = transform;
        var offset = (Vector2)(_endFollow.position - _startFollow.position);
        var dirNorm = offset.normalized;
        var length = offset.magnitude;
        myTransform.position = _startFollow.position;
        myTransform.rotation = Utility.XLookRotation2D(dirNorm);
        myTransform.localScale = new Vector3(length, Width, 1);
    }

    private ChainEffect Create(GameObject prefab, float fadeSpeed)
    {
        // Each chain is spawned from the pool at the origin; the states place it by setting
        // Follow0 and Follow1 on every tick.
        var chain = AlraroPool.Spawn(prefab, Vector2.zero, Quaternion.identity).GetComponent<ChainEffect>();
        chain.ShowLoop(true, fadeSpeed);
        return chain;
    }

    /// <summary>
    /// Shows the warning chain until WarningTime has passed, then switches to the active state.
    /// </summary>
    private class StateWarning : State<Laser>
    {
        private float _startTime;

        public override void Enter()
        {
            Context._warningChain = Context.Create(Context.WarningChainPrefab, 5);
            _startTime = WbtTree.GeneralTimeSinceLoad;
        }

        public override void Exit()
        {
            // Fade speed 99999 removes the warning chain almost at once, compared with the speed 5
            // it faded in with.
            Context._warningChain.ShowLoop(false, 99999);
        }

        public override void Tick(float deltaTime)
        {
            // The despawn checks run before RefreshTransform, which reads both follow positions.
            if (Context.IsFollowLost() || Context.IsOwnerHpZero())
            {
                Context.ForceDespawn();
                return;
            }

            Context.RefreshTransform();
            Context._warningChain.Follow0 = Context._startFollow;
            Context._warningChain.Follow1 = Context._endFollow;
            if (WbtTree.GeneralTimeSinceLoad - _startTime > Context.WarningTime)
            {
                ChangeState<StateActive>();
            }
        }
    }

    /// <summary>
    /// Keeps the beam aligned, runs an overlap pass every HitInterval and despawns after
    /// ActiveTime.
    /// </summary>
    private class StateActive : State<Laser>
    {
        private float _lastHitTime;
        private float _startTime;

        private readonly List<HurtBox> _overlapResultList = new List<HurtBox>();

        public override void Enter()
        {
            Context._activeChain = Context.Create(Context.ActiveChainPrefab, 99999);
            _startTime = WbtTree.GeneralTimeSinceLoad;
        }

        public override void Exit()
        {
            Context._activeChain.ShowLoop(false, 10);
        }

        public override void Tick(float deltaTime)
        {
            if (Context.IsFollowLost() || Context.IsOwnerHpZero())
            {
                Context.ForceDespawn();
                return;
            }

            Context.RefreshTransform();
            Context._activeChain.Follow0 = Context._startFollow;
            Context._activeChain.Follow1 = Context._endFollow;

            // Starting from zero, the first pass runs as soon as the time since load exceeds
            // HitInterval.
            if (WbtTree.GeneralTimeSinceLoad - _lastHitTime > Context.HitInterval)
            {
                _overlapResultList.Clear();
                Context._acHit.Overlap(
                    (self, other) =>
                    {
                        // Every hurt box found by the hit component, which uses the target types
                        // and owner setting from Awake, goes through Apply.
                        Context.Apply(other);
                    }, true);
                _lastHitTime = WbtTree.GeneralTimeSinceLoad;
            }

            // Checked after the hit pass, so the last tick within the active time can still deal
            // damage.
            if (WbtTree.GeneralTimeSinceLoad - _startTime > Context.ActiveTime)
            {
                Context.ForceDespawn();
            }
        }
    }

    /// <summary>
    /// Idle end state whose empty Tick stops all checks and hits while the pool reclaims the
    /// object.
    /// </summary>
    private class StateDespawn : State<Laser>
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
}
