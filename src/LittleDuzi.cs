/*
 * A pooled companion actor that follows the player character, chases and explodes on the nearest
 * enemy, and falls asleep to recover stamina when it runs out. A four-state machine (follow, move
 * to target, attack, sleep) is ticked from Update. Each frame Update also rebuilds the speed
 * multipliers from perks and recent skill events, syncs the level from the player's DzLevel buff
 * stack, starts or ends the ult field, and drives the stamina UI. Stamina drains while following
 * or chasing and refills while asleep, and hits also add stamina. OnSpawn assigns _hlb, which
 * Update and CheckLevelChange use. Removing the level buff from the player destroys this object.
 */
using System;
using System.Collections.Generic;
using EvroVel.Tool;
using ALRARO;
using ALRARO.Assets;
using ALRARO.VeldaRia;
using ALRARO.JiangHu;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class LittleDuzi : MonoBehaviour, Lean.Pool.IPoolable
{
    /// <summary>
    /// Indexed by _currentLevel, which is the DzLevel buff stack count minus one: a stack of 1
    /// reads entry 0, so there must be one entry per reachable stack count.
    /// </summary>
    public Level[] AllLevelData = { new Level() };

    [Serializable]
    public class Level
    {
        public float TotalSt = 10;
        public float Scale = 1;
        public float ExplosionRadius = 0.5f;
        public int ExtraDamage = 100;
    }

    public Animator Animator;
    public float DefaultStCostSpeed = 1; // 消耗
    /// <summary>
    /// Sleep refills a full bar in this many seconds, because State_Sleep divides the total by the
    /// recover time to get a rate.
    /// </summary>
    public float DefaultStRecoverTime = 10; // 回复

    public float DefaultMoveSpeed = 4;
    public float DefaultMoveAcc = 10;
    public float CheckRadius = 10;
    public float DefaultAttackSpeed = 1;
    public float AttackCheckRadius = 1;
    public float MinFollowSpaceDistance = 1;
    public float MaxFollowSpaceDistance = 3;
    /// <summary>
    /// Fraction of the current level's total stamina added for each accepted hit.
    /// </summary>
    public float StRecoverPercentOnGetHurt = 0.05f;
    /// <summary>
    /// Scales the hit's impact into the velocity applied on being hurt.
    /// </summary>
    public float HurtImpactDiscount = 0.5f;
    public CreateLogic ExplosionCreateLogic;
    public CreateLogic FieldCreateLogic;
    public CreateLogic DzLhCreateLogic;
    public ParticleSystem SleepPs;
    public GameObject ProgressUiGo;
    public GameObject FireGo;
    public Image ProgressFillImage;
    
    /// <summary>
    /// Counted in frames at 30 per second: 10 frames gives a delay of about 0.33 s before the
    /// explosion is spawned.
    /// </summary>
    [ReadOnly] public float AttackAnimFrame = 10;

    private float _currentSt;
    private int _currentLevel;
    private float _stCostSpeed;
    private float _stRecoverTime;
    private float _moveSpeed;
    private float _moveAcc;
    private ActorComponentBase _acBase;
    private ActorComponentMovement _acMovement;
    private ActorComponentCreatable _acCreatable;
    private ActorComponentHurt _acHurt;
    private HuangLaoBing _hlb;
    private readonly List<HurtBox> _hurtBoxCheckList = new();
    private HurtBox _currentTargetHurtBox;
    private StateMachine<LittleDuzi> _stateMachine;
    private float _attackSpeed;
    private float _attackTimer;
    /// <summary>
    /// Time of the last secondary-skill event; for CrazyDuration seconds after it, move and attack
    /// are boosted.
    /// </summary>
    private float _lastSpecialSkillActivateTime;
    /// <summary>
    /// Time of the last hat-dash finish; it gives the same boost as the secondary-skill time, and
    /// the two boosts add together.
    /// </summary>
    private float _lastHatDashCompleteTime;
    private const float CrazyAddForMove = 3;
    private const float CrazyAddForAtk = 1;
    private const float CrazyDuration = 3;
    private bool _ultRunning;
    private Field _ultField;
    private ActorComponentBuff _acBuff;
    private float _lastGetHurtTime;
    /// <summary>
    /// Hits within 0.3 s of the last accepted hit are ignored completely, with no knockback,
    /// stamina or sound.
    /// </summary>
    private const float MinGetHurtInterval = 0.3f;

    private List<ActorComponentBuff> _tempAcBuff = new List<ActorComponentBuff>();

    /// <summary>
    /// Stamina recovered per second while asleep; written by State_Sleep on each tick.
    /// </summary>
    public float ActualSpeed { get; set; }

    private void Awake()
    {
        _acBase = GetComponent<ActorComponentBase>();
        _acMovement = GetComponent<ActorComponentMovement>();
        _acCreatable = GetComponent<ActorComponentCreatable>();
        _acCreatable.OnCreateFinish += OnCreateFinish;
        _acBuff = GetComponent<ActorComponentBuff>();
        _acHurt = GetComponent<ActorComponentHurt>();
        _acHurt.OnGetHurt += OnGetHurt;
        
        // States must be registered before the first ChangeState; the actor starts in follow.
        _stateMachine = new StateMachine<LittleDuzi>(this);
        _stateMachine.AddState<State_Follow>();
        _stateMachine.AddState<State_TargetMove>();
        _stateMachine.AddState<State_TargetAttack>();
        _stateMachine.AddState<State_Sleep>();
        _stateMachine.ChangeState<State_Follow>();

        EventChannelBus.Lib.OnHlbSkillSecondary.AddListener(HlbActivateSpecialSkill);
        EventChannelBus.Lib.OnHlbSkillHatDashFinish.AddListener(OnHlbSkillHatDashFinish);
    }

    private void OnGetHurt(HitHurtEventData eventdata)
    {
        if (WbtTree.GeneralTimeSinceLoad - _lastGetHurtTime < MinGetHurtInterval)
        {
            return;
        }

        _lastGetHurtTime = WbtTree.GeneralTimeSinceLoad;
        
        // Replaces the current velocity instead of adding to it.
        _acMovement.SetVelocity(eventdata.Impact * HurtImpactDiscount);
        AddStamina(StRecoverPercentOnGetHurt);

        // A stomp from the player's body with the perk adds ten times as much on top: 0.05 + 0.5 =
        // 55% of the bar before clamping. The Bounce trigger fires once for each AddStamina call.
        if (eventdata.DamageType == DamageType.HlbBody && PerkSystem.Instance.HasPerk(StaticDataPkPerk.DzStomp))
        {
            AddStamina(StRecoverPercentOnGetHurt * 10);
        }
        
        HyAudio.PostEvent(AK.EVENTS.PLAY_STOMPDUZI, gameObject);
    }

    private void AddStamina(float percent01)
    {
        Animator.SetTrigger("Bounce");
        // Example: TotalSt 10 and percent 0.05 adds 0.5, and the clamp keeps the result within 0
        // to 10.
        _currentSt += percent01 * GetCurrentTotalSt();
        _currentSt = Mathf.Clamp(_currentSt, 0, GetCurrentTotalSt());
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnHlbSkillSecondary.RemoveListener(HlbActivateSpecialSkill);
        EventChannelBus.Lib.OnHlbSkillHatDashFinish.RemoveListener(OnHlbSkillHatDashFinish);
    }

    private void OnHlbRemoveBuff(RuntimeBuff runtimeBuff)
    {
        if (runtimeBuff.StaticData.Id == StaticDataPkBuff.DzLevel)
        {
            // Unsubscribes from the player's buff list before destroying this object.
            _hlb.AcBuff.OnRemoveBuff -= OnHlbRemoveBuff;
            Destroy(gameObject);
        }
    }

    private void HlbActivateSpecialSkill(EventChannelSO eventChannelSO)
    {
        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.DzSecondary))
        {
            _lastSpecialSkillActivateTime = WbtTree.GeneralTimeSinceLoad;
            Animator.SetTrigger("WakeUp");
        }
    }

    private void OnHlbSkillHatDashFinish(EventChannelSO eventChannelSO)
    {
        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.DzDash))
        {
            _lastHatDashCompleteTime = WbtTree.GeneralTimeSinceLoad;
            Animator.SetTrigger("WakeUp");
        }
    }

    private void OnCreateFinish(Vector2 dir, float speed)
    {
        // The spawn direction passed in is replaced by a random unit direction; only the speed is
        // kept.
        var rand = UnityEngine.Random.insideUnitCircle.normalized;
        _acMovement.SetVelocity(rand * speed);
    }

    private void Update()
    {
        _stateMachine.Tick(WbtTree.GeneralDeltaTime);

        // Attack cooldown; State_TargetMove waits for it to reach zero before it attacks.
        if (_attackTimer > 0)
        {
            _attackTimer -= WbtTree.GeneralDeltaTime;
        }

        // Runs before the stamina reads below so they use the current level's total.
        CheckLevelChange();
        _moveSpeed = DefaultMoveSpeed;
        _attackSpeed = DefaultAttackSpeed;
        _stRecoverTime = DefaultStRecoverTime;
        _stCostSpeed = DefaultStCostSpeed;

        float moveMulti = 1;
        float atkMulti = 1;
        float stRecover = 1;
        float stCost = 1;
        bool isStrengthen = false;
        // Example: if both events happened within 3 s, moveMulti = 1 + 3 + 3 = 7 and atkMulti = 3,
        // so the move speed is 7 × 4 = 28 with the defaults. The DzDz perk raises this to 9 × 4.
        if (WbtTree.GeneralTimeSinceLoad - _lastSpecialSkillActivateTime <= CrazyDuration)
        {
            moveMulti += CrazyAddForMove;
            atkMulti += 1;
            isStrengthen = true;
        }
        if (WbtTree.GeneralTimeSinceLoad - _lastHatDashCompleteTime <= CrazyDuration)
        {
            moveMulti += CrazyAddForMove;
            atkMulti += 1;
            isStrengthen = true;
        }
        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.DzDz))
        {
            moveMulti += 2;
        }
        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.DkDz) && BattleLogic.Instance.HuangLaoBing.AcBuff.HasBuff(StaticDataPkBuff.ForeheadBarrier))
        {
            moveMulti += 2;
            isStrengthen = true;
        }

        _moveSpeed = moveMulti * DefaultMoveSpeed;
        _moveAcc = moveMulti * DefaultMoveAcc;
        _attackSpeed = atkMulti * DefaultAttackSpeed;
        _stRecoverTime = stRecover * DefaultStRecoverTime;
        _stCostSpeed = stCost * DefaultStCostSpeed;

        // The wing animation speed follows the attack multiplier.
        Animator.SetFloat("WingsSpeed", atkMulti);

        var ultRunning = _hlb.AcBuff.HasBuff(StaticDataPkBuff.UltDz);
        // Acts only when the ult buff turns on or off: turning on spawns a field that follows this
        // actor, and turning off ends the field stored by the spawn callback.
        if (ultRunning != _ultRunning)
        {
            _ultRunning = ultRunning;
            if (_ultRunning)
            {
                FieldCreateLogic.Run(_acBase, transform.position, Vector2.right,
                    o =>
                    {
                        _ultField = o.GetComponent<Field>();
                        _ultField.SetFollow(transform);
                    });
            }
            else
            {
                _ultField.ForceOver();
            }
        }

        // Adds the spawner buff again on any frame it is missing while the perk is held.
        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.DzLly) && !_acBuff.HasBuff(StaticDataPkBuff.SwordDzSpawner))
        {
            _acBuff.AddBuff(StaticDataPkBuff.SwordDzSpawner);
        }

        bool progressActive = false;
        bool sleepPsActive = false;
        // Asleep, the bar shows the fill of the full total. Awake, it shows only below half,
        // filled relative to half: with TotalSt 10 and stamina 3 the fill is 0.6.
        if (_stateMachine.IsState<State_Sleep>())
        {
            ProgressFillImage.fillAmount = _currentSt / GetCurrentTotalSt();
            progressActive = true;
            sleepPsActive = true;
            // The strengthened fire is hidden while asleep.
            isStrengthen = false;
        }
        else
        {
            var halfCap = GetCurrentTotalSt() * 0.5f;
            if (_currentSt < halfCap)
            {
                ProgressFillImage.fillAmount = _currentSt / halfCap;
                progressActive = true;
            }
        }

        Utility.SetActive(SleepPs.gameObject, sleepPsActive);
        Utility.SetActive(ProgressUiGo.gameObject, progressActive);
        Utility.SetActive(FireGo, isStrengthen);

        // While the ult buff is active, stamina is kept full and sleep ends at once.
        if (ultRunning)
        {
            _currentSt = GetCurrentTotalSt();

            if (_stateMachine.IsState<State_Sleep>())
            {
                _stateMachine.ChangeState<State_Follow>();
            }
        }
    }

    public void OnSpawn()
    {
        _hlb = BattleLogic.Instance.HuangLaoBing;
        // Uses whatever _currentLevel this pooled instance kept from before; CheckLevelChange
        // refills again if the buff stack gives a different level.
        _currentSt = GetCurrentTotalSt();
        _currentTargetHurtBox = null;
        
        VfxManager.SpawnEffect(VfxManager.PtrLib.RedExplosionSmall, transform.position, Quaternion.identity,
            transform);
        // Paired with the unsubscribe in OnDespawn and in OnHlbRemoveBuff.
        _hlb.AcBuff.OnRemoveBuff += OnHlbRemoveBuff;
    }

    public void OnDespawn()
    {
        _hlb.AcBuff.OnRemoveBuff -= OnHlbRemoveBuff;
    }

    // 触发攻击
    private void DoAttackLogic()
    {
        // Cooldown equals 1 over the attack speed: with atkMulti 3 and the default speed it is
        // about 0.33 s.
        _attackTimer = 1.0f / _attackSpeed;

        // The explosion follows this actor, and its radius and damage are overridden from the
        // current level once it exists.
        ExplosionCreateLogic.Run(_acBase, transform.position, Vector2.right, o =>
        {
            Explosion explosion = o.GetComponent<Explosion>();
            explosion.SetFollow(transform);

            explosion.OverrideRadius(GetCurrentExplosionRadius());
            explosion.OverrideDamage(GetCurrentExplosionDamage());
        });
    }

    private void DoRotationLogic()
    {
        // Below 1 unit per second of horizontal speed the model keeps its current facing.
        if (Mathf.Abs(_acMovement.Velocity.x) > 1)
        {
            var isRight = _acMovement.Velocity.x > 0;
            _acBase.Model.localRotation = Quaternion.Euler(0, isRight ? 0 : 180, 0);
        }
    }

    private void CheckLevelChange()
    {
        _hlb.AcBuff.TryGetBuff(StaticDataPkBuff.DzLevel, out var buff);
        // Without the buff the level stays as it is.
        if (buff == null)
        {
            return;
        }

        var currentBuffLevel = buff.StackCount - 1;
        // A level change refills stamina to the new total, plays the wake animation and rescales
        // the actor, then resets the progress UI's local scale to one.
        if (_currentLevel != currentBuffLevel)
        {
            _currentLevel = currentBuffLevel;
            _currentSt = GetCurrentTotalSt();

            Animator.SetTrigger("WakeUp");
            _acBase.transform.localScale = Vector3.one * GetCurrentScale();
            ProgressUiGo.transform.localScale = Vector3.one;
        }
    }

    private float GetCurrentTotalSt()
    {
        return AllLevelData[_currentLevel].TotalSt;
    }

    private float GetCurrentScale()
    {
        return AllLevelData[_currentLevel].Scale;
    }

    private float GetCurrentExplosionRadius()
    {
        return AllLevelData[_currentLevel].ExplosionRadius;
    }

    private int GetCurrentExplosionDamage()
    {
        var attribute = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageDuzi);

        // Damage is the level's extra damage plus the modified value of the duzi damage attribute.
        return AllLevelData[_currentLevel].ExtraDamage + attribute.GetModifiedValue();
    }

    /// <summary>
    /// 侦测目标
    /// </summary>
    private bool CheckTarget(out HurtBox targetHurtBox)
    {
        targetHurtBox = null;

        _hurtBoxCheckList.Clear();
        // Fills the reused list with enemy hurt boxes in range, so no new list is allocated on
        // each call.
        ActorUtil.OverlapHurtBox(transform.position, CheckRadius, ActorType.Enemy, _hurtBoxCheckList);

        if (_hurtBoxCheckList.Count > 0)
        {
            float minDist = float.MaxValue;
            foreach (var hb in _hurtBoxCheckList)
            {
                // Hurt boxes that don't take damage are skipped, so the method can return false
                // even when the list has entries.
                if (hb.ReceiveDamage)
                {
                    float d = Vector3.Distance(hb.transform.position, transform.position);
                    if (d < minDist)
                    {
                        targetHurtBox = hb;
                        minDist = d;
                    }
                }
            }
        }

        // Unity's object check, false when the target is null or destroyed.
        if (targetHurtBox)
        {
            return true;
        }

        return false;
    }

    private class State_Follow : State<LittleDuzi>
    {
        private const float FollowRadiusChangeInterval = 0.5f;

        private float _followRadiusChangeTimer;
        private float _followRadius;

        public override void Enter()
        {
        }

        public override void Exit()
        {
        }

        /// <summary>
        /// Every 0.5 s a new orbit radius is drawn between the min and max follow distances. The
        /// goal point lies on the line from the player to this actor, that radius away from the
        /// player's center.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            _followRadiusChangeTimer -= WbtTree.GeneralDeltaTime;
            if (_followRadiusChangeTimer < 0)
            {
                _followRadius = UnityEngine.Random.Range(Context.MinFollowSpaceDistance,
                    Context.MaxFollowSpaceDistance);
                _followRadiusChangeTimer = FollowRadiusChangeInterval;
            }

            Vector2 centerPos = Context._hlb.CenterPosition;
            Vector2 selfPos = Context.transform.position;
            Vector2 targetDir = centerPos - selfPos;
            targetDir.Normalize();
            Vector2 targetPos = Context._hlb.CenterPosition - targetDir * _followRadius;

            Vector2 targetVelocity = (targetPos - selfPos).normalized * Context._moveSpeed;
            Vector2 velocity = Context._acMovement.Velocity;
            // Velocity turns toward the goal by at most the acceleration times the frame time, so
            // a higher moveMulti also steers faster.
            velocity = Vector2.MoveTowards(velocity, targetVelocity, Context._moveAcc * WbtTree.GeneralDeltaTime);
            Context._acMovement.SetVelocity(velocity);

            // A target found after steering switches state before any stamina is drained on this
            // tick.
            if (Context.CheckTarget(out var target))
            {
                Context._currentTargetHurtBox = target;
                ChangeState<State_TargetMove>();
                return;
            }

            if (Context._currentSt > 0)
            {
                Context._currentSt -= WbtTree.GeneralDeltaTime * Context._stCostSpeed;
            }
            else
            {
                ChangeState<State_Sleep>();
            }

            Context.DoRotationLogic();
        }
    }

    private class State_TargetMove : State<LittleDuzi>
    {
        public override void Enter()
        {
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            // A destroyed or missing target sends the actor back to follow.
            if (!Context._currentTargetHurtBox)
            {
                ChangeState<State_Follow>();
                return;
            }

            // Switches to the nearest target found this tick; if none is found it keeps chasing
            // the old one.
            if (Context.CheckTarget(out var target))
            {
                Context._currentTargetHurtBox = target;
            }

            var targetPosBoxPos = Context._currentTargetHurtBox.transform.position;
            Vector2 targetDirVec = targetPosBoxPos - Context.transform.position;
            var targetDir = targetDirVec.normalized;
            var dist = targetDirVec.magnitude;
            var targetVelocity = targetDir * Context._moveSpeed;

            // It attacks only when within AttackCheckRadius and the cooldown is over; on cooldown
            // it keeps closing in.
            if (dist < Context.AttackCheckRadius && Context._attackTimer <= 0)
            {
                ChangeState<State_TargetAttack>();
                return;
            }

            var velocity = Context._acMovement.Velocity;
            velocity = Vector2.MoveTowards(velocity, targetVelocity, Context._moveAcc * WbtTree.GeneralDeltaTime);
            Context._acMovement.SetVelocity(velocity);

            if (Context._currentSt > 0)
            {
                Context._currentSt -= WbtTree.GeneralDeltaTime * Context._stCostSpeed;
            }
            else
            {
                ChangeState<State_Sleep>();
            }

            Context.DoRotationLogic();
        }
    }

    private class State_TargetAttack : State<LittleDuzi>
    {
        private float _timer;

        public override void Enter()
        {
            Context.Animator.SetBool("Attack", true);
            // Converts the animation frame count to seconds at 30 frames per second.
            _timer = Context.AttackAnimFrame / 30f;
        }

        public override void Exit()
        {
            Context.Animator.SetBool("Attack", false);
        }

        public override void Tick(float deltaTime)
        {
            // The actor slows to a stop during the windup, then attacks once and returns to
            // follow.
            var velocity = Context._acMovement.Velocity;
            velocity = Vector2.MoveTowards(velocity, Vector2.zero, Context._moveAcc * WbtTree.GeneralDeltaTime);
            Context._acMovement.SetVelocity(velocity);

            _timer -= WbtTree.GeneralDeltaTime;
            if (_timer <= 0)
            {
                Context.DoAttackLogic();
                ChangeState<State_Follow>();
            }

            Context.DoRotationLogic();
        }
    }

    private class State_Sleep : State<LittleDuzi>
    {
        private Field _dzLhField;
        
        public override void Enter()
        {
            Context.Animator.SetBool("Sleep", true);
            // Halves the current velocity on falling asleep.
            Context._acMovement.SetVelocity(Context._acMovement.Velocity / 2);

            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.DzLh))
            {
                Context.DzLhCreateLogic.Run(Context._acBase, Context.transform.position, Vector2.right, o =>
                {
                    _dzLhField = o.GetComponent<Field>();
                    _dzLhField.SetFollow(Context.transform);
                });
            }
        }

        public override void Exit()
        {
            Context.Animator.SetBool("Sleep", false);
            Context.Animator.SetTrigger("WakeUp");
            Context._acMovement.SetVelocity(Vector2.zero);

            // Ends the field spawned on entry, if the perk created one.
            if (_dzLhField != null)
            {
                _dzLhField.ForceOver();
            }
        }

        public override void Tick(float deltaTime)
        {
            // Example: TotalSt 10 and recover time 10 give 1 per second, so a bar at 0 fills in 10
            // s.
            Context.ActualSpeed = Context.GetCurrentTotalSt() / Context._stRecoverTime;
            Context._currentSt += deltaTime * Context.ActualSpeed;
            if (Context._currentSt >= Context.GetCurrentTotalSt())
            {
                ChangeState<State_Follow>();
                return;
            }

            var velocity = Context._acMovement.Velocity;
            // While asleep the actor drifts down, speeding up toward 10 units per second.
            velocity = Vector2.MoveTowards(velocity, Vector2.down * 10, 10 * WbtTree.GeneralDeltaTime);
            Context._acMovement.SetVelocity(velocity);
        }
    }
}
