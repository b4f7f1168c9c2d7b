/*
 * Runs a platformer character through five states (intermission, fine, stun, down, die), each of
 * which sets the platform controller's abilities, speeds and facing as it is entered or ticked.
 * Awake fetches the sibling components, subscribes to hurt and HP events, and enters the
 * intermission state; Start then syncs max HP and reads the speed attributes that the fine and
 * down Ticks use. Incoming damage is scaled and may trigger a one-time revive, and then leads to
 * stun, an explosion or death. Damage the character deals builds a gauge and heals up to a
 * recoverable-HP marker that drains back toward current HP.
 */
using System;
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.AI;
using UnityEngine.Experimental.AI;
using VeldaRia.MecanimControl;
using ALRARO.APS;
using ALRARO.Collections;
using ALRARO.Common;
using ALRARO.GameSave;
using ALRARO.IO;
using ALRARO.Pool;
using ALRARO.Shop;

namespace ALRARO.VeldaRia
{
    public class HuangLaoBing : MonoBehaviour
    {
        /// <summary>
        /// Update treats this state as invincible. On entry the controller is unfrozen, but
        /// jumping, horizontal movement and one-way detaching stay off, and the skill SA cooldown
        /// is reset.
        /// </summary>
        private class IntermissionState : State<HuangLaoBing>
        {
            public override void Enter() {
                Context._controller.SetFrozen(false);
                Context._controller.SetJumpAbility(false);
                Context._controller.SetHorizontalMoveAbility(false);
                Context._controller.SetDetachOneWayAbility(false);
                Context.HandleSkill.ResetSaCd();
            }

            public override void Exit() { }

            public override void Tick(float deltaTime) { }
        }

        /// <summary>
        /// The normal controllable state. Jump is re-enabled on every Tick as well as on Enter.
        /// </summary>
        private class FineState : State<HuangLaoBing>
        {
            public override void Enter() {
                Context._controller.SetJumpAbility(true);
                Context._controller.SetHorizontalMoveAbility(true);
                Context._controller.SetDetachOneWayAbility(true);
                Context._controller.SetHorizontalDrag(true);
            }
            public override void Exit() { }
            public override void Tick(float deltaTime) {
                Context._controller.SetJumpAbility(true);
                // CurrentFriendPanel is passed to TryRunSkill as the danger flag. The stun and
                // down Ticks do the same.
                bool inDangerousState = Context._friendChecker.CurrentFriendPanel;
                Context.HandleSkill.TryRunSkill(inDangerousState);

                // OnControllerJump sets this timer to 0.5 s when the jump is made out of stun.
                // While it runs, the air lerp factor is 15 instead of 5, which makes air steering
                // snappier.
                if (Context._airRecoveryMoveFastTimer > 0)
                {
                    Context._airRecoveryMoveFastTimer -= deltaTime;
                    Context._controller.HorizontalSpeedLerpFactorInAir = Context.HorizontalSpeedLerpFactorInAir_AirRecovery;
                }
                else
                {
                    Context._controller.HorizontalSpeedLerpFactorInAir = Context.HorizontalSpeedLerpFactorInAir_Fine;
                }
                
                // The attribute is a percentage. For example, 120 gives 6 × 1.2 = 7.2, and 10
                // gives 0.6, which the next step raises to the floor of 1.
                float modifiedPercent = Context._findSpeedAttr.GetModifiedValue() / 100f;
                float finalSpeedX = Context.FineWalkSpeed * modifiedPercent;
                finalSpeedX = Mathf.Max(finalSpeedX, 1f);
                Context._controller.HorizontalSpeed = finalSpeedX;

                // Facing follows the sign of the aim x only when the skill handler does not lock
                // it. An x of exactly 0 counts as left.
                if (!Context.HandleSkill.FixFace())
                {
                    bool toRight = Context.HandleWeapon.CurrentAimDir.x > 0;
                    Context._face = toRight ? HlbFaceDirEnum.Right : HlbFaceDirEnum.Left;
                }
            }
        }

        /// <summary>
        /// OnGotDamageAlive enters this state and then calls Setup on it. The state ends at landing
        /// (to Down) or on a jump (to Fine, through OnControllerJump).
        /// </summary>
        private class StunState : State<HuangLaoBing>
        {
            public void Setup(HitHurtEventData data) {
                Vector2 impact = data.Impact;
                float baseX = Context.HurtKnockBackSpeedX;
                // Mathf.Sign returns 1 for zero, so a purely vertical impact knocks right. For
                // example, impact (-3, 2) gives velocity (-7, 11), and the perk value then scales
                // only x.
                float signX = Mathf.Sign(impact.normalized.x);
                Vector2 newVel = new Vector2(signX * baseX, Context.HurtKnockBackSpeedY);
                if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.MuYangWorld极致三式的阔剑,
                        out var logic))
                {
                    newVel.x *= logic.FloatValue;
                }

                Context._controller.InstantlyChangeVelocity(newVel);
                
                // An impact pointing left (x < 0) turns the character to face right, toward the
                // source of the hit.
                Context._face = impact.x < 0 ? HlbFaceDirEnum.Right : HlbFaceDirEnum.Left;
                Context._controller.SetJumpAbility(false);
                Context._controller.SetHorizontalMoveAbility(false);
                Context._controller.SetDetachOneWayAbility(false);
                // The 0.1 s timer below keeps jumping locked during the first moments of the stun.
                Context._disableAbilityTimer = Context.DisableAbilityTime;
                Context._controller.ResetNumberOfAirJumpLeft();
                Context._controller.HorizontalSpeedLerpFactorInAir = Context.HorizontalSpeedLerpFactorInAir_Stun;
            }

            public override void Enter() { }

            /// <summary>
            /// The explosion is spawned on every exit from stun, whether it ends by landing or by
            /// jumping.
            /// </summary>
            public override void Exit() {
                Context._controller.HorizontalSpeedLerpFactorInAir = Context.HorizontalSpeedLerpFactorInAir_Fine;
                Context.CreateHuangExplosion();
                Context._controller.SetJumpAbility(true);
            }

            public override void Tick(float deltaTime) {
                bool inDangerousState = Context._friendChecker.CurrentFriendPanel;
                Context.HandleSkill.TryRunSkill(inDangerousState);
                if (Context._disableAbilityTimer > 0f)
                {
                    Context._disableAbilityTimer -= deltaTime;
                    Context._controller.SetJumpAbility(false);
                }
                else
                {
                    Context._disableAbilityTimer = 0f;
                    Context._controller.SetJumpAbility(true);
                }

                // The stunned body stays in this state until it touches ground.
                if (Context._controller.IsGrounded())
                    ChangeState<DownState>();
            }
        }

        /// <summary>
        /// Entered on landing from stun or through ChangeStateToDown. Its Enter and Exit raise bus
        /// events. Speed is DownWalkSpeed (5) times the down multiplier, with a floor of 1.
        /// </summary>
        private class DownState : State<HuangLaoBing>
        {
            public override void Enter() {
                EventChannelBus.Lib.OnHlbDownEnter.Trigger();
                Context._controller.SetJumpAbility(true);
                Context._controller.SetHorizontalMoveAbility(true);
                Context._controller.SetDetachOneWayAbility(true);
                Context._controller.SetHorizontalDrag(true);
            }

            public override void Exit() {
                EventChannelBus.Lib.OnHlbDownExit.Trigger();
            }

            public override void Tick(float deltaTime) {
                bool inDangerousState = Context._friendChecker.CurrentFriendPanel;
                Context.HandleSkill.TryRunSkill(inDangerousState);
                float modifiedPercent = Context._downSpeedAttr.GetModifiedValue() / 100f;
                float finalSpeedX = Context.DownWalkSpeed * modifiedPercent;
                finalSpeedX = Mathf.Max(finalSpeedX, 1f);
                Context._controller.HorizontalSpeed = finalSpeedX;
            }
        }

        /// <summary>
        /// Callers change to this state first and then call Setup with the death impulse. Tick is
        /// empty, so nothing in this state turns the abilities back on.
        /// </summary>
        private class DieState : State<HuangLaoBing>
        {
            public void Setup(Vector2 vel, bool isClearRun) {
                Context._barkSystem.Bark("huanglaobing", isClearRun ? "bark_hlb_portal" : "bark_hlb_dead");
                float sign;
                if (isClearRun)
                {
                    // PortalDie passes Vector2.up, so the clear-run launch is (0, 50).
                    Context._controller.InstantlyChangeVelocity(50f * vel);
                }
                else
                {
                    // The ordinary death throw is diagonal: (sign, 1) × 2 × 7 gives (±14, 14).
                    sign = Mathf.Sign(vel.normalized.x);
                    Vector2 newVel = new Vector2(sign, 1f);
                    Context._controller.InstantlyChangeVelocity(2 * Context.HurtKnockBackSpeedX * newVel);
                }

                Context._face = vel.x < 0 ? HlbFaceDirEnum.Right : HlbFaceDirEnum.Left;
                HyAudio.PostEvent(AK.EVENTS.PLAY_FLESH_GET_HURT_1, Context.gameObject);
                // Zeroing the marker leaves no HP recoverable after death.
                Context.SetTargetRecoveryHp(0);
                EventChannelBus.Lib.OnHlbDied.Trigger();
                MomentController.Instance.ChangeToDied(isClearRun);
                
                Context._controller.SetJumpAbility(false);
                Context._controller.SetHorizontalMoveAbility(false);
                Context._controller.SetDetachOneWayAbility(false);
                Context._disableAbilityTimer = float.MaxValue;
            }

            public override void Enter() {
                HySaveSystem.Instance.SaveCurrentData();
            }

            public override void Exit() { }

            public override void Tick(float deltaTime) { }
        }

        /// <summary>
        /// Length of the fast air-steer window after jumping out of stun.
        /// </summary>
        private const float AirRecoveryMoveFastDuration = 0.5f;
        private float _airRecoveryMoveFastTimer = 0.0f;
        
        /// <summary>
        /// Delay after a non-lethal hit before TargetRecoveryHp starts draining toward current HP.
        /// OnGotDamageAlive may shorten or scale it.
        /// </summary>
        private const float HpRecoveryTargetLostWaitTime = 1f;
        private float _hpRecoveryTimer;
        
        [Header("Config")]
        public ParticleSystem TeleportingPs;
        [SerializeField] public Transform CenterSocket;
        [SerializeField] Transform ScarfRoot;
        [SerializeField] Transform ScarfTail;
        public Transform MouthSocket;
        [FormerlySerializedAs("AirRecoveryExplosionCreateLogic")]
        public CreateLogic HuangExplosionCreateLogic;
        public bool ShowTeleporting;

        /// <summary>
        /// The gauge is kept in 0..MaxGp and changes only through SetGp.
        /// </summary>
        private int _currentGp;
        public HlbHandleWeapon HandleWeapon { get; private set; }
        public HlbHandleSkill HandleSkill { get; private set; }
        private float DisableAbilityTime = 0.1f;
        /// <summary>
        /// Seconds after a non-lethal hit during which Update keeps the character invincible,
        /// measured from _damageProtectTime.
        /// </summary>
        private float DamageProtectTime = 1f;
        private BarkSystem _barkSystem;
        private float _disableAbilityTimer;
        public HlbOverlayCopy HlbOverlayCopy { get; private set; }
        private HuangLaoBingPresentation _hlbPresentation;
        
        private StateMachine<HuangLaoBing> _stateMachine;
        private HyPlatformController _controller;
        private FriendChecker _friendChecker;
        private HlbFaceDirEnum _face;
        private ActorComponentHit _acHit;
        private ActorComponentHurt _acHurt;
        private ActorComponentHp _acHp;
        private ActorComponentBuff _acBuff;
        private ActorComponentBase _acBase;
        private bool _enableStomp;

        private bool _isInvincible;
        /// <summary>
        /// Holds the time of the last non-lethal hit, not a duration.
        /// </summary>
        private float _damageProtectTime;
        /// <summary>
        /// OnBeforeGetHurt sets this when a lethal hit is absorbed, and the next OnGotDamageAlive
        /// clears it.
        /// </summary>
        private bool _rebornFlag;

        [NonSerialized]
        public readonly int MaxGp = 9999;
        [Header("挨打后的血量掉落速度")]
        public float HpLostSpeed = 500;
        /// <summary>
        /// The cap on HP restored by hits dealt to enemies. Its setter keeps it within 0..MaxHp.
        /// </summary>
        public int TargetRecoveryHp { get; private set; }
        private float FineWalkSpeed = 6f;
        private float DownWalkSpeed = 5f;
        private float HorizontalSpeedLerpFactorInAir_Stun = 1f;
        private float HorizontalSpeedLerpFactorInAir_Fine = 5;
        private float HorizontalSpeedLerpFactorInAir_AirRecovery = 15;

        /// <summary>
        /// The fraction of dealt damage turned into gauge points. For example, 300 damage gives 60.
        /// </summary>
        [NonSerialized]
        public float EnemyGotDamageToGp = 0.2f;
        
        [NonSerialized]
        public float HlbGotDamageToGp = 0.2f;

        [Header("挨打被击退")]
        [SerializeField]
        private float HurtKnockBackSpeedX = 7f;
        [SerializeField]
        private float HurtKnockBackSpeedY = 11f;


        [Header("踩人")]
        [SerializeField]
        private int DefaultStompDamage = 250;
        [Header("踩人弹跳")]
        [SerializeField]
        private float HlbHitBounceScale = 8f;
        [Header("Fine状态踩人宽度")]
        public float StompWidthFine = 0.55f;
        [Header("Down状态踩人宽度")]
        public float StompWidthDown = 1f;
        public float StompRaycastLength = 0.3f;

        /// <summary>
        /// The value handed to the secondary skill's UpdateCdTimer on a damaging stomp while the
        /// Uni_Hkc perk is held.
        /// </summary>
        public float HkcCdUpdate = 0.5f;
        private HuangLaoBingCosplay _cosplay;
        /// <summary>
        /// When true, AddGp does nothing.
        /// </summary>
        public bool StopAddGp { get; set; }

        public int CurrentGp => _currentGp;
        public HuangLaoBingPresentation HlbPresentation => _hlbPresentation;
        public HyPlatformController Controller => _controller;
        public FriendChecker FriendChecker => _friendChecker;
        public HlbFaceDirEnum Face => _face;
        public Vector2 CenterPosition => CenterSocket.position;
        public ActorComponentHit AcHit => _acHit;
        public ActorComponentHp AcHp => _acHp;
        public ActorComponentHurt AcHurt => _acHurt;
        public ActorComponentBuff AcBuff => _acBuff;
        public ActorComponentBase AcBase => _acBase;
        public bool IsInvincible => _isInvincible;
        public HuangLaoBingCosplay Cosplay => _cosplay;
        public float LastGetUpFlowTime => _lastGetUpFlowTime;
        
        private RuntimeAttribute _findSpeedAttr;
        private RuntimeAttribute _downSpeedAttr;
        private RuntimeAttribute _maxHpAttr;
        private VfxObject _ultFire;

        /// <summary>
        /// HandleSkill must be assigned before the final ChangeState, because
        /// IntermissionState.Enter calls HandleSkill.ResetSaCd. Each target actor can be hit at
        /// most once per 0.25 s.
        /// </summary>
        void Awake() {
            _cosplay = GetComponent<HuangLaoBingCosplay>();
            _acBase = GetComponent<ActorComponentBase>();
            _acHit = GetComponent<ActorComponentHit>();
            _acHit.SetTargetActorType(new[]
                { ActorType.Enemy, ActorType.EnemySpell, ActorType.HlbSpell, ActorType.Prop });
            _acHit.SetMinHitIntervalForEachActor(0.25f);
            _acHurt = GetComponent<ActorComponentHurt>();
            _acHurt.OnBeforeGetHurt += OnBeforeGetHurt;
            _acHp = GetComponent<ActorComponentHp>();
            _acHp.OnBeforeGotDamage += OnBeforeGotDamage;
            _acHp.OnGotDamageAlive += OnGotDamageAlive;
            _acHp.OnGotDamageDead += OnGotDamageDead;
            _acHp.OnRunOffHpAlive += OnRunOffAlive;
            _acBuff = GetComponent<ActorComponentBuff>();
            _friendChecker = GetComponent<FriendChecker>();
            _friendChecker.SetHlb(this);
            _controller = GetComponent<HyPlatformController>();
            _controller.OnJump += OnControllerJump;
            HandleSkill = GetComponent<HlbHandleSkill>();
            HandleSkill.Setup(this);
            HandleWeapon = GetComponent<HlbHandleWeapon>();
            HandleWeapon.Setup(this);
            _barkSystem = BarkSystem.Instance;
            _stateMachine = new StateMachine<HuangLaoBing>(this);
            _stateMachine.AddState<IntermissionState>();
            _stateMachine.AddState<FineState>();
            _stateMachine.AddState<StunState>();
            _stateMachine.AddState<DownState>();
            _stateMachine.AddState<DieState>();
            _stateMachine.ChangeState<IntermissionState>();
            EventChannelBus.Lib.OnEnemyGotHurt.AddListener(OnEnemyGotHurt);
            EventChannelBus.Lib.OnStageDestroy.AddListener(OnStageDestroy);
            EventChannelBus.Lib.OnStageSekiroStart.AddListener(OnStageSekiroStart);
        }

        /// <summary>
        /// The immediate OnAttributeMaxHpChanged call syncs the HP component to the attribute. The
        /// speed attributes are read only here, so the fine and down Ticks need Start to have run.
        /// </summary>
        private void Start() {
            _enableStomp = true;
            StopAddGp = false;
            _hlbPresentation = GetComponent<HuangLaoBingPresentation>();
            var hpAttribute = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MaxHp);
            OnAttributeMaxHpChanged(hpAttribute);
            hpAttribute.OnValueChanged += OnAttributeMaxHpChanged;
            _maxHpAttr = hpAttribute;
            _findSpeedAttr = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierFineSpeed);
            _downSpeedAttr = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierDownSpeed);
        }

        private void OnDestroy() {
            EventChannelBus.Lib.OnEnemyGotHurt.RemoveListener(OnEnemyGotHurt);
            EventChannelBus.Lib.OnStageDestroy.RemoveListener(OnStageDestroy);
            EventChannelBus.Lib.OnStageSekiroStart.RemoveListener(OnStageSekiroStart);
            _acHurt.OnBeforeGetHurt -= OnBeforeGetHurt;
            _acHp.OnGotDamageAlive -= OnGotDamageAlive;
            _acHp.OnGotDamageDead -= OnGotDamageDead;
            if (_maxHpAttr != null)
                _maxHpAttr.OnValueChanged -= OnAttributeMaxHpChanged;
        }

        /// <summary>
        /// Gauge and healing come only from damage the receiver actually takes and only for weapon
        /// or body damage types. For example, 100 weapon damage gives 20 gauge points and heals up
        /// to 20 HP, capped at TargetRecoveryHp. A type with both bits heals twice.
        /// </summary>
        private void OnEnemyGotHurt(EventChannelSO eventChannelSO) {
            var data = eventChannelSO.GetFirstParaValue<HitHurtEventData>();
            if (!data.Receiver.ReceiveDamage) return;
            bool weaponHit = DamageTypeMaskTool.Check(data.DamageType, DamageTypeMask.Weapon);
            bool bodyHit = DamageTypeMaskTool.Check(data.DamageType, DamageTypeMask.HlbBody);
            bool anyHit = weaponHit || bodyHit;
            if (anyHit) {
                var gp = (int)(data.Damage * EnemyGotDamageToGp);
                AddGp(gp);
                if (weaponHit) {
                    BloodBornStyleHpLogicRecover(data.Damage, 0.2f);
                }
                if (bodyHit) {
                    BloodBornStyleHpLogicRecover(data.Damage, 0.2f);
                }
            }
        }
        
        void OnStageSekiroStart(EventChannelSO obj)
        {
            
        }
        
        void OnStageDestroy(EventChannelSO obj) {
            var stage = obj.GetFirstParaValue<StageComponentBase>();
            var lobby = stage.GetComponent<StageComponentLobby>();
            // Unity's implicit bool conversion makes a missing lobby component false, so HP is
            // refilled only when a lobby stage is destroyed.
            bool needResetHp = lobby;
            if (needResetHp) {
                SetCurrentHp(_acHp.MaxHp);
                SetTargetRecoveryHp(_acHp.MaxHp);
                JiongSystem.Instance.ClearAll();
                ProgressSystem.Instance.StartCounting();
            }
        }

        /// <summary>
        /// The delta is taken before the new max is applied. A raise from 1000 to 1200 with 700
        /// current HP lifts HP to 900 and the marker to 900. A drop only clamps HP that now exceeds
        /// the new max.
        /// </summary>
        private void OnAttributeMaxHpChanged(RuntimeAttribute attribute)
        {
            int newMaxHp = attribute.GetModifiedValue();
            int deltaMaxHp = newMaxHp - _acHp.MaxHp;
            _acHp.ManuallySetMaxHp(newMaxHp);
            if (deltaMaxHp < 0)
            {
                if (_acHp.CurrentHp > _acHp.MaxHp)
                {
                    SetCurrentHp(_acHp.MaxHp);
                    SetTargetRecoveryHp(_acHp.MaxHp);
                }
            }
            else
            {
                SetCurrentHp(_acHp.CurrentHp + deltaMaxHp);
                SetTargetRecoveryHp(_acHp.CurrentHp);
            }
            EventChannelBus.Lib.OnHlbHpChanged.Trigger();
        }

        /// <summary>
        /// Damage factors are applied in order: the heat level (1 + level), then defense 100 / (100
        /// + percent), so a percent of 50 gives about 0.67. The lethality check then counts saiyan
        /// points as extra HP.
        /// </summary>
        private void OnBeforeGetHurt(HitHurtEventData eventData) {
            if (HeatSystem.Instance.Running) {
                float lv = HeatSystem.Instance.GetEnemyDamageLevel();
                float modifier = 1f + lv;
                eventData.ModifyDamage(modifier);
            }

            float percent = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierDefense).GetModifiedValue();
            float damageTakenModifier = 100f / (100f + percent);
            eventData.ModifyDamage(damageTakenModifier);
            
            if (_acHp.CurrentHp + _acHp.CurrentSaiyanPoint - eventData.Damage <= 0)
            {
                // The revive sets HP and the marker to 1 and grants a shield of floor(value / 100
                // × MaxHp), for example 30 with 1000 max giving 300. It removes the buff, so it
                // happens once per buff.
                if (_acBuff.TryGetBuffLogic<RlUpgradeValue>(StaticDataPkBuff.Bhc, out var logic))
                {
                    eventData.ModifyDamage(0f);
                    float v = logic.Value / 100f;
                    int curHp = _acHp.MaxHp;
                    int saiyanHp = Mathf.FloorToInt(v * curHp);
                    SetCurrentHp(1);
                    SetTargetRecoveryHp(1);
                    _acHp.ApplySaiyan(saiyanHp);
                    _acBuff.RemoveBuff(StaticDataPkBuff.Bhc);
                    _rebornFlag = true;
                }
            }
            AddGp((int)(eventData.Damage * HlbGotDamageToGp));
        }

        /// <summary>
        /// Called for each hurt box the stomp ray touches. A box is skipped if it is not stompable,
        /// if it is a prop while the character is down, or if it holds saiyan points and neither
        /// the perk nor the buff is present.
        /// </summary>
        private void RaycastCallback(HurtBox other, Vector2 hitPos)
        {
            if (!other.StompAble) return;
            if (IsInDownState() && other.AcHurt.AcBase.ActorType == ActorType.Prop) return;
            {
                if (other.AcHurt && 
                    other.AcHurt.GetComponent<ActorComponentHp>() is var hp &&
                    hp &&
                    hp.CurrentSaiyanPoint > 0)
                {
                    if (!PerkSystem.Instance.HasPerk(StaticDataPkPerk.HuHanCao虎憨草) && !_acBuff.HasBuff(StaticDataPkBuff.冥顽骄兵))
                        return;
                }
            }
            bool bounce;
            // In the fine state on the ground, the contact must lie within 60° of straight up from
            // the target's center. In the air, a target on the ground needs a downward move, and
            // any other target always bounces.
            if (_stateMachine.IsState<FineState>()) {
                if (_controller.IsGrounded()) {
                    bounce = Mathf.Abs(Vector2.SignedAngle(hitPos - other.GetCenter(), Vector2.up)) < 60;
                }
                else {
                    switch (other.AcHurt.AcBase.CurrentGroundState) {
                        case ActorComponentBase.GroundStateForHlbStomp.OnGround: 
                            bounce = _controller.IsMovingDown(); 
                            break;
                        case ActorComponentBase.GroundStateForHlbStomp.OnAir:
                            bounce = true;
                            break;
                        default:
                            bounce = true;
                            break;
                    }
                }
            }
            else {
                // Outside the fine state, the bounce needs both downward movement and a last real
                // y velocity below -0.1.
                bounce = _controller.IsMovingDown() && _controller.LastRealMoveVel.y < -0.1f;
            }

            if (!bounce) return;
            Vector2 impact = HlbHitBounceScale * Vector2.up;
            _controller.InstantlyChangeVelocity(impact);
            var damage = DefaultStompDamage;
            // The clamp only raises negative multipliers to 0. For example, 150 gives floor(250 ×
            // 1.5) = 375 damage.
            float saiyanPowerSum = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierStomp).GetModifiedValue() / 100f;
            saiyanPowerSum = Mathf.Clamp(saiyanPowerSum, 0, saiyanPowerSum);
            damage = Mathf.FloorToInt(damage * saiyanPowerSum);
            HitBox main = _acHit.GetMainHitBox();
            var hurtData = HitHurtEventData.Create(main)
                .SetDamage(damage, DamageType.HlbBody)
                .SetContact(main.transform.position, -impact);
            other.GetHurt(hurtData);
            // The bark, cooldown update and event happen only when the target takes the damage,
            // but air jumps are refilled on every bounce.
            if (other.ReceiveDamage) {
                _barkSystem.Bark("huanglaobing", "bark_hlb_stomp");
                if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.Uni_Hkc))
                {
                    HandleSkill.GetSkill(HlbHandleSkill.SkillSlot.Secondary).UpdateCdTimer(HkcCdUpdate);
                }
                EventChannelBus.Lib.OnHlbStomp.Trigger(other);
            }
            _controller.ResetNumberOfAirJumpLeft();
        }

        /// <summary>
        /// A jump index of 1 is the base jump and any other index counts as a double jump. Jumps
        /// made in the intermission or die state do not change state.
        /// </summary>
        private void OnControllerJump(int jumpIndex)
        {
            if (jumpIndex == 1)
            {
                EventChannelBus.Lib.OnHlbJumpBase.Trigger();
            }
            else
            {
                EventChannelBus.Lib.OnHlbJumpDouble.Trigger();
            }

            if (IsInStunState())
            {
                EventChannelBus.Lib.OnHlbAirRecoveryFromStun.Trigger();
                _airRecoveryMoveFastTimer = AirRecoveryMoveFastDuration;
            }

            if (IsInStunState() || IsInDownState() || IsInFineState())
            {
                // Leaving stun here runs StunState.Exit, which spawns the explosion.
                ChangeStateToFine();
            }
        }

        /// <summary>
        /// The shrink event halves the radius, and the expand or cut-one-leg event multiplies it by
        /// 2.5. With both present it becomes 1.25. The spawned explosion follows CenterSocket.
        /// </summary>
        public void CreateHuangExplosion() {
            float radiusMultiplier = 1f;
            
            if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.SHRINK_AIR_BURST)) {
                radiusMultiplier *= 0.5f;
            }
            
            if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.EXPAND_AIR_BURST) ||
                CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.CUT_ONE_LEG))
            {
                radiusMultiplier *= 2.5f;
            }

            HuangExplosionCreateLogic.Run(_acBase, CenterPosition, Vector2.down, (go) => {
                var exp = go.GetComponent<Explosion>();
                exp.SetFollow(CenterSocket);
                float vanilla = exp.DefaultRadius;
                exp.OverrideRadius(vanilla * radiusMultiplier);
            });
        }

        private void BloodBornStyleHpLogicUpdate()
        {
            // The timer keeps counting below zero, but the marker drains only in the fine or down
            // state. For example, 500 × 0.016 s is 8 HP per frame toward current HP, truncated by
            // the int cast.
            _hpRecoveryTimer -= WbtTree.GeneralDeltaTime;
            if ((IsInFineState() || IsInDownState()) && _hpRecoveryTimer <= 0)
            {
                _hpRecoveryTimer = 0;
                int m = (int)Mathf.MoveTowards(TargetRecoveryHp, _acHp.CurrentHp, HpLostSpeed * WbtTree.GeneralDeltaTime);
                SetTargetRecoveryHp(m);
            }
        }

        /// <summary>
        /// The heal is damage × rate, truncated, and the result is clamped to the marker. It
        /// returns false and raises no event when HP is unchanged.
        /// </summary>
        private bool BloodBornStyleHpLogicRecover(int damage, float damageToHpRecover)
        {
            int lastHp = _acHp.CurrentHp;
            int deltaHp = (int)(damage * damageToHpRecover);
            int newHp = _acHp.CurrentHp + deltaHp;
            newHp = Mathf.Clamp(newHp, 0, TargetRecoveryHp);
            SetCurrentHp(newHp);
            int recoverHP = newHp - lastHp;
            if (recoverHP == 0) return false;
            EventChannelBus.Lib.OnHlbHeal.Trigger(recoverHP);
            return true;
        }


        private void Update()
        {
            // With time scale at zero the whole frame is skipped, including the invincibility
            // refresh.
            if (!WbtTree.IsGeneralScaleNotZero()) return;
            EvroVel.Tool.Utility.EnableParticleSystem(TeleportingPs, ShowTeleporting);
            _acBase.SetModelLocalFlipY(_face != HlbFaceDirEnum.Right);
            BloodBornStyleHpLogicUpdate();
            _controller.StageBounds = BattleLogic.Instance.CurrentStageBound;
            _stateMachine?.Tick(WbtTree.GeneralDeltaTime);
            HandleWeapon.Tick(WbtTree.GeneralDeltaTime, HandleSkill.CanAim());
            HandleSkill.Tick(WbtTree.GeneralDeltaTime);
            Controller.Tick(WbtTree.GeneralDeltaTime, WbtTree.GeneralTimeSinceLoad);
            // The character is invincible in the intermission or die state, while a skill ignores
            // hurt, within 1 s of the last non-lethal hit, or whenever time scale is below 1.
            _isInvincible = IsInIntermissionState() || IsInDieState() || 
                            HandleSkill.IgnoreHurt() ||
                            WbtTree.GeneralTimeSinceLoad - _damageProtectTime <
                            DamageProtectTime || WbtTree.GeneralScale < 1;
            _acHurt.SetHurtIgnore(_isInvincible);
        }


        /// <summary>
        /// A strip of StompRaycastLength (0.3) is cast down from the bottom center of the first
        /// damage-receiving hurt box. It is wider (1 instead of 0.55) in the down state.
        /// </summary>
        private void FixedUpdate() {
            if (_enableStomp) {
                var bound = _acHurt.GetFirstReceiveDamageBox().GetCollider().bounds;
                Vector2 center = bound.center;
                Vector2 offset = bound.extents.y * Vector2.down;
                Vector2 firstPoint = center + offset;
                Vector2 secondPoint = firstPoint + Vector2.down * StompRaycastLength;
                float width = IsInDownState() ? StompWidthDown : StompWidthFine;
                _acHit.Raycast(RaycastCallback, firstPoint, secondPoint, width, true);
            }
        }
        

        /// <summary>
        /// The healing effect strength is remapped from a 0..400 gain to 0..1, so +200 gives 0.5.
        /// The stored value is clamped to 0..MaxHp afterward.
        /// </summary>
        public void SetCurrentHp(int newValue) {
            if (newValue > _acHp.CurrentHp)
            {
                var delta = newValue - _acHp.CurrentHp;
                float strength = EvroVel.Tool.Utility.Remap(delta * 1f, 0, 400, 0, 1);
                VfxManager.SpawnEffect(VfxManager.PtrLib.Healing,
                    transform.position,
                    Quaternion.identity,
                    transform).ApplyVisualLevel(strength);
            }
            int cur = Mathf.Clamp(newValue, 0, _acHp.MaxHp);
            _acHp.ManuallySetCurrentHp(cur);
            EventChannelBus.Lib.OnHlbHpChanged.Trigger();
        }


        public void SetTargetRecoveryHp(int newValue) {
            TargetRecoveryHp = Mathf.Clamp(newValue, 0, _acHp.MaxHp);
            EventChannelBus.Lib.OnHlbHpChanged.Trigger();
        }

        /// <summary>
        /// The change event fires with the clamped delta, which can be 0. The ult fire effect
        /// exists only while the gauge is exactly MaxGp.
        /// </summary>
        private void SetGp(int gp) {
            int lastGp = _currentGp;
            _currentGp = Mathf.Clamp(gp, 0, MaxGp);
            int deltaGp = _currentGp - lastGp;
            EventChannelBus.Lib.OnHlbGpChanged.Trigger(deltaGp);
            if (!_ultFire && _currentGp == MaxGp)
            {
                _ultFire = VfxManager.SpawnEffect(
                    VfxManager.PtrLib.UltFire, 
                    CenterPosition, 
                    Quaternion.identity, 
                    CenterSocket);
            }

            if (_ultFire && _currentGp != MaxGp)
            {
                _ultFire.DespawnImmediately();
                _ultFire = null;
            }
        }
        /// <summary>
        /// Nothing is added while StopAddGp is set or while the ult slot holds the Null skill. A
        /// negative delta is clamped at 0 by SetGp.
        /// </summary>
        public void AddGp(int delta)
        {
            if (StopAddGp) return;
            if (HandleSkill.GetSkill(HlbHandleSkill.SkillSlot.Ult).Data.Id == StaticDataPkSkill.Null)
                return;
            SetGp(_currentGp + delta);
        }

        public void ClearGp() {
            SetGp(0);
        }

        public bool CheckGpReady() {
            return CurrentGp >= MaxGp;
        }

        /// <summary>
        /// Reports the share of max HP still recoverable before the marker snaps to current HP. For
        /// example, marker 800, HP 600 and max 1000 give 0.2. An unrecovered gap is lost when hit
        /// again.
        /// </summary>
        private void OnBeforeGotDamage(HitHurtEventData eventdata) {
            int deltaHp = TargetRecoveryHp - _acHp.CurrentHp;
            float percent = 1f * deltaHp / _acHp.MaxHp;
            EventChannelBus.Lib.OnHlbTargetRecoveryHpLost.Trigger(percent);
            SetTargetRecoveryHp(_acHp.CurrentHp);
        }

        /// <summary>
        /// The 1 s wait is zeroed by the combat event and scaled by the perk value. With the
        /// barrier buff or a fresh revive, an explosion replaces the stun.
        /// </summary>
        private void OnGotDamageAlive(HitHurtEventData eventData)
        {
            _hpRecoveryTimer = HpRecoveryTargetLostWaitTime;
            if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.TARGET_RECOVERY_NO_DELAY))
            {
                _hpRecoveryTimer *= 0;
            }

            if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.YaoShoutefei跃手chuan挞飞, out var logic))
            {
                _hpRecoveryTimer *= logic.FloatValue;
            }
            
            bool isHuangExplosionEnable = _acBuff.HasBuff(StaticDataPkBuff.ForeheadBarrier) || _rebornFlag;
            if (_rebornFlag)
            {
                BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_zlym");
                _rebornFlag = false;
                VfxManager.SpawnEffect(VfxManager.PtrLib.Reborn,
                    CenterPosition, 
                    Quaternion.identity,
                    transform);
            }
            else
            {
                BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_gethurt");
            }
            HyAudio.PostEvent(AK.EVENTS.PLAY_FLESH_GET_HURT_1, gameObject);
            EventChannelBus.Lib.OnHlbGotHurt.Trigger(eventData);
            MomentController.Instance.ChangeToHurt(eventData);
            _damageProtectTime = WbtTree.GeneralTimeSinceLoad;
            // Hurt is ignored at once here, before Update next refreshes invincibility from the
            // protection timestamp.
            _acHurt.SetHurtIgnore(true);
            if (isHuangExplosionEnable) {
                CreateHuangExplosion();
                return;
            }

            HandleSkill.GetStun();
            _stateMachine.ChangeState<StunState>();
            ((StunState)_stateMachine.CurrentState).Setup(eventData);
        }
        
        private void OnGotDamageDead(HitHurtEventData eventData)
        {
            _stateMachine.ChangeState<DieState>();
            ((DieState)_stateMachine.CurrentState).Setup(eventData.Impact, false);
        }

        private void OnRunOffAlive(HitHurtEventData eventData)
        {
            EventChannelBus.Lib.OnHlbRunOff.Trigger(eventData);
        }
        
        /// <summary>
        /// A clear-run death. The skill handler is stunned first, and the character is then
        /// launched upward at 50.
        /// </summary>
        public void PortalDie() {
            HandleSkill.GetStun();
            _stateMachine.ChangeState<DieState>();
            ((DieState)_stateMachine.CurrentState).Setup(Vector2.up, true);
        }

        public void SetFrozen(bool frozen) {
            _controller.SetFrozen(frozen);
        }

        public bool IsInIntermissionState() => _stateMachine.IsState<IntermissionState>();
        public bool IsInFineState() => _stateMachine.IsState<FineState>();
        public bool IsInStunState() => _stateMachine.IsState<StunState>();
        public bool IsInDownState() => _stateMachine.IsState<DownState>();
        public bool IsInDieState() => _stateMachine.IsState<DieState>();

        public void ChangeStateToFine() {
            _stateMachine.ChangeState<FineState>();
        }

        public void ChangeStateToDown() {
            _stateMachine.ChangeState<DownState>();
        }

        /// <summary>
        /// The cutscene fall reuses the intermission state, with movement locked and the character
        /// invincible.
        /// </summary>
        public void ChangeStateToCutSceneFall() {
            _stateMachine.ChangeState<IntermissionState>();
        }

        public void SetEnableStomp(bool b) {
            _enableStomp = b;
        }

        public void SetFace(HlbFaceDirEnum face) {
            _face = face;
        }
        
        private float _lastGetUpFlowTime;

        /// <summary>
        /// The given velocity replaces the current one and air jumps are refilled. The time is
        /// recorded for LastGetUpFlowTime.
        /// </summary>
        public void GetUpFlow(Vector2 vel)
        {
            Controller.InstantlyChangeVelocity(vel);
            Controller.ResetNumberOfAirJumpLeft();
            _lastGetUpFlowTime = WbtTree.GeneralTimeSinceLoad;
        }
    }
}
