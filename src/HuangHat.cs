/*
 * Drives a pooled thrown hat through three phases: it flies out and slows, hovers, then speeds
 * back to the creator's hat socket and despawns within 0.5 units of it. Creation sets the launch
 * velocity, and FixedUpdate runs the hit overlap on every step and then advances the current
 * phase. Being hurt outside the flying phase knocks the hat away again, spins it faster and
 * shortens its per-target hit interval. OnSpawn resets counters and computes the deceleration from
 * combat events, perks and a buff, and OnDespawn ends the lightning field and trail. A dash by the
 * creator forces the hover phase, and the hat can be caught during it.
 */
using System;
using _VeldaRia.Scripts;
using EvroVel.Tool;
using Lean.Pool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class HuangHat : MonoBehaviour, IPoolable
{
    #region ===================Properties===================
    public int Damage = 250;
    public float StartHitInterval = 0.5f;
    /// <summary>
    /// Subtracted from StartHitInterval once per hurt; with defaults, hurt 6 gives 0.5 - 0.246 =
    /// 0.254, and hurt 7 would give 0.213, which is floored to MinHitInterval 0.25.
    /// </summary>
    public float HitIntervalHurtChange = 0.041f;
    public float MinHitInterval = 0.25f;
    public float KnockBackSpeed = 8f;
    public float StartSpeed = 50f;
    public float DefaultGoAcc = 150f;
    public float StayDuration = 2f;
    public float ReturnMaxSpeed = 15f;
    public float ReturnAcc = 15f;
    public float HurtSpeed = 10f;
    public float SmTrailFieldScale = 2f;
    public float SmTrailInterval = 0.334f;

    /// <summary>
    /// Spin for hurt count n is StartRotateSpeed + n * RotateSpeedIncrease, capped at
    /// MaxRotateSpeed; with defaults 360 + 6 * 180 reaches the cap 1440 on the sixth hurt.
    /// </summary>
    public float StartRotateSpeed = 360;
    public float RotateSpeedIncrease = 180;
    public float MaxRotateSpeed = 1440;

    // Runtime
    public ActorComponentMovement AcMovement => _acMovement;
    public SpriteRenderer HatRenderer;
    /// <summary>
    /// Deceleration applied in the Go state, rebuilt from DefaultGoAcc and its multipliers on every
    /// spawn.
    /// </summary>
    private float _goAcc;
    public CreateLogic LightningCreateLogic;
    /// <summary>
    /// Held so that the next Go entry or a despawn can end a field that is still active before it
    /// is replaced.
    /// </summary>
    private Field _lightningField;
    public CreateLogic SmTrailCreateLogic;
    /// <summary>
    /// Countdown between trail spawns in Stay; OnSpawn sets it to 0 so the first trail appears on
    /// the first Stay step.
    /// </summary>
    private float _hatTrailTimer;


    private ActorComponentMovement _acMovement;
    private ActorComponentHurt _acHurt;
    private ActorComponentHit _acHit;
    private ActorComponentBase _acBase;
    private ActorComponentCreatable _acCreatable;
    private float _returnSpeed;
    private VfxObject _trailVfx;

    private State _state;

    // Runtime config
    private int _hurtCounter;
    private float _goStateStartTime;
    private float _stayStateStartTime;
    private float _spawnPassedTime;
    public float SpawnPassedTime => _spawnPassedTime;
    /// <summary>
    /// Set by HlbDash and cleared on spawn; while set, mouse-follow speed is divided by 10 and the
    /// hat can be caught in Stay.
    /// </summary>
    private bool _hlbIsDashing;
    public GameObject UiGo;
    public UnityEngine.UI.Image ProgressImage;
    private SimpleRotate _rotate;
    private bool _visibility;

    private enum State
    {
        Go,
        Stay,
        Return,
    }
    #endregion

    #region ===================Unity===================
    /// <summary>
    /// Handlers are subscribed once here and stay for the object's whole pooled life; hits target
    /// enemies and skip the owner.
    /// </summary>
    private void Awake()
    {
        _rotate = this.GetComponentInChildren<SimpleRotate>();
        _acMovement = this.GetComponent<ActorComponentMovement>();
        _acMovement.OnGetBounded += OnGetBounded;
        _acHurt = this.GetComponent<ActorComponentHurt>();
        _acHurt.OnGetHurt += OnGetHurt;
        _acHit = this.GetComponent<ActorComponentHit>();
        _acHit.SetTargetActorType(ActorType.Enemy);
        _acHit.SetIgnoreOwnerIfExist(true);
        _acBase = this.GetComponent<ActorComponentBase>();
        _acCreatable = this.GetComponent<ActorComponentCreatable>();
        _acCreatable.OnCreateFinish += OnCreateFinish;
    }
    #endregion

    #region ===================Impl===================
    /// <summary>
    /// Only Flesh surfaces take damage; knockback points from the hit box to the hurt box at
    /// KnockBackSpeed.
    /// </summary>
    private void HitCallback(HitBox hitBox, HurtBox hurtbox)
    {
        if (hurtbox.BoxSurfaceType != BoxSurfaceType.Flesh)
        {
            return;
        }

        var targetPos = (Vector2)hurtbox.transform.position;
        var myPos = (Vector2)hitBox.transform.position;
        var impactDir = targetPos - myPos;
        // Unity's Normalize yields a zero vector when both positions coincide, so the contact then
        // carries no knockback.
        impactDir.Normalize();

        var speed = KnockBackSpeed;
        var impact = impactDir * speed;
        var damage = Damage;

        // The telecontrol perk scales damage and truncates it to int, for example DamageMul 1.5
        // turns 250 into 375.
        if (GetTeleControlPerk(out var perk))
        {
            damage = (int)(perk.GetValue("DamageMul") * damage);
        }

        var eventData = HitHurtEventData.Create(hitBox).SetDamage(damage, DamageType.HlbHat).SetContact(targetPos, impact);
        hurtbox.GetHurt(eventData);
    }

    private void OnGetBounded()
    {

    }

    /// <summary>
    /// Hurts are ignored during Go, so a flying hat cannot be re-launched in mid-flight.
    /// </summary>
    private void OnGetHurt(HitHurtEventData eventData)
    {
        if (_state == State.Go)
        {
            return;
        }
        _hurtCounter++;
        // The velocity is set before ToGoState so that the Go step decelerates this new knockback.
        _acMovement.SetVelocity(eventData.Impact.normalized * HurtSpeed);
        ToGoState();
        // _hurtCounter is incremented first, so the first hurt already gives 360 + 180 = 540.
        float targetSpeed = Mathf.Clamp(StartRotateSpeed + _hurtCounter * RotateSpeedIncrease, 0, MaxRotateSpeed);
        _rotate.RotationSpeed = new Vector3(0, 0, targetSpeed);
        var interval = StartHitInterval - (_hurtCounter * HitIntervalHurtChange);
        interval = Mathf.Max(interval, MinHitInterval);
        _acHit.SetMinHitIntervalForEachActor(interval);
    }

    /// <summary>
    /// velMag is ignored and launch speed is always StartSpeed; a zero velDir leaves the hat still,
    /// so the first Go step moves it to Stay.
    /// </summary>
    private void OnCreateFinish(Vector2 velDir, float velMag)
    {
        var dir = velDir.normalized;
        _acMovement.SetVelocity(dir * StartSpeed);
        _acHit.SetMinHitIntervalForEachActor(StartHitInterval);
    }

    /// <summary>
    /// Tiers are checked in order and the first one found wins through short-circuiting.
    /// </summary>
    private bool GetTeleControlPerk(out RlMultiFloat multiFloat)
    {
        return PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Costume_Telecontrol_1, out multiFloat)
               || PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Costume_Telecontrol_2, out multiFloat)
               || PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Costume_Telecontrol_3, out multiFloat);
    }
    #endregion

    #region ===================Runtime===================
    private void FixedUpdate()
    {
        // The overlap runs before the state logic on every step, so the hat deals hits in all
        // three phases.
        _acHit.Overlap(HitCallback);
        var creator = BattleLogic.Instance.HuangLaoBing;
        var hatSocket = creator.HandleSkill.HatSocket;
        // Points from the hat to the creator's socket and is used both for the catch distance and
        // for the return direction.
        var hatDir = (Vector2)hatSocket.position - (Vector2)transform.position;
        var hatDirNormalized = hatDir.normalized;

        switch (_state)
        {
            case State.Go:
                var velocity = _acMovement.Velocity;
                // Speed drops by _goAcc per second; with defaults 50 / 150 means the hat stops
                // after about a third of a second.
                velocity = Vector2.MoveTowards(velocity, Vector2.zero, _goAcc * WbtTree.GeneralFixedDeltaTime);
                _acMovement.SetVelocity(velocity);
                // A squared magnitude below 0.01 means the speed is below 0.1.
                if (velocity.sqrMagnitude < 0.01f)
                {
                    ToStayState();
                    EventChannelBus.Lib.OnHlbHatStay.Trigger();
                }
                break;
            case State.Stay:
                var stayDuration = StayDuration;
                if (GetTeleControlPerk(out var multiFloat))
                {
                    // Within 0.5 units of the mouse the velocity is left as last set, so the hat
                    // does not jitter around the cursor.
                    var stayToMouseDir = HyInputManager.CurrentMouseWorldPos - (Vector2)transform.position;
                    if (!(stayToMouseDir.magnitude < 0.5f))
                    {
                        stayToMouseDir.Normalize();
                        var targetVelocity = stayToMouseDir * multiFloat.GetValue("Speed");
                        if (_hlbIsDashing)
                        {
                            targetVelocity /= 10;
                        }
                        _acMovement.SetVelocity(targetVelocity);
                    }
                    // DurationMul scales only this frame's local copy, so StayDuration itself is
                    // never changed.
                    stayDuration *= multiFloat.GetValue("DurationMul");
                }

                // Measured from the last Stay entry, so a dash during Stay restarts the countdown.
                var stayElapsed = WbtTree.GeneralTimeSinceLoad - _stayStateStartTime;
                if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.SmHat))
                {
                    _hatTrailTimer -= WbtTree.GeneralFixedDeltaTime;
                    if (_hatTrailTimer <= 0)
                    {
                        SmTrailCreateLogic.Run(_acBase, transform.position, Vector2.right, o =>
                        {
                            var explosion = o.GetComponent<Explosion>();
                            explosion.OverrideRadius(SmTrailFieldScale);
                        });
                        // The trail timer is reset after each spawn, so the default 0.334 gives
                        // about three trails per second at the hat's current position.
                        _hatTrailTimer = SmTrailInterval;
                    }
                }

                // The bar appears in the second half of Stay and drains from 1 to 0; for duration
                // 2 and elapsed 1.5 the fill is 0.5 / 1 = 0.5.
                var displayTime = stayDuration * 0.5f;
                var displayUi = stayElapsed > (stayDuration * 0.5f);
                Utility.SetActive(UiGo, displayUi);
                if (displayUi)
                {
                    var t = stayDuration - stayElapsed;
                    ProgressImage.fillAmount = t / displayTime;
                }

                // A caught hat despawns, clears the creator's hat reference and plays the pickup
                // sound; the return skips the duration check below.
                if (_hlbIsDashing && hatDir.magnitude < 0.5f)
                {
                    AlraroPool.Despawn(gameObject);
                    creator.HandleSkill.SetHat(null);
                    HyAudio.PostEvent(AK.EVENTS.PLAY_HATGOT, gameObject);
                    return;
                }

                if (stayElapsed > stayDuration)
                {
                    ToReturnState();
                }
                break;
            case State.Return:
                if (hatDir.magnitude < 0.5f)
                {
                    AlraroPool.Despawn(gameObject);
                    creator.HandleSkill.SetHat(null);
                    HyAudio.PostEvent(AK.EVENTS.PLAY_HATGOT, gameObject);
                    return;
                }
                // Return speed starts at 1 and grows by ReturnAcc per second up to ReturnMaxSpeed;
                // with defaults it reaches 15 after about 0.93 s.
                _returnSpeed = _returnSpeed + ReturnAcc * WbtTree.GeneralFixedDeltaTime;
                _returnSpeed = Mathf.Clamp(_returnSpeed, 0, ReturnMaxSpeed);
                // The direction is recomputed on every step, so the hat keeps homing on a moving
                // socket.
                _acMovement.SetVelocity(hatDirNormalized * _returnSpeed);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

    }

    /// <summary>
    /// With LhHat, any field still active in the pool is ended first, then a new one is spawned and
    /// made to follow the hat.
    /// </summary>
    private void ToGoState()
    {
        Utility.SetActive(UiGo, false);
        _state = State.Go;
        _goStateStartTime = WbtTree.GeneralTimeSinceLoad;

        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.LhHat))
        {
            if (_lightningField && _lightningField.gameObject.IsPoolSpawnedActiveGo())
            {
                _lightningField.ForceOver();
                _lightningField = null;
            }

            LightningCreateLogic.Run(_acBase, transform.position, Vector2.right, o =>
            {
                _lightningField = o.GetComponent<Field>();
                _lightningField.SetFollow(transform);
            });
        }
    }

    /// <summary>
    /// The flag is set even during Go; the flight is then left to finish, and the Stay it leads to
    /// already treats the hat as catchable.
    /// </summary>
    public void HlbDash()
    {
        _hlbIsDashing = true;
        if (_state == State.Go)
        {
            return;
        }
        ToStayState();
    }

    private void ToStayState()
    {
        Utility.SetActive(UiGo, false);
        _state = State.Stay;
        _stayStateStartTime = WbtTree.GeneralTimeSinceLoad;
    }

    private void ToReturnState()
    {
        Utility.SetActive(UiGo, false);
        // Every return restarts acceleration from speed 1, not from the hat's current velocity.
        _returnSpeed = 1;
        _state = State.Return;
    }

    public void SetVisibility(bool visibility)
    {
        _visibility = visibility;
    }

    #endregion

    #region ===================Lean.Pool===================
    /// <summary>
    /// ToGoState runs here, but the launch velocity only arrives later in OnCreateFinish.
    /// </summary>
    public void OnSpawn()
    {
        _visibility = true;
        _hurtCounter = 0;
        _rotate.RotationSpeed = new Vector3(0, 0, StartRotateSpeed);
        _rotate.transform.rotation = Quaternion.identity;
        _hatTrailTimer = 0;

        ToGoState();
        transform.localScale = Vector3.one;
        // Effect
        EventChannelBus.Lib.OnGameObjectSpawn.Trigger(gameObject);
        var hlb = BattleLogic.Instance.HuangLaoBing;
        // The hat copies whichever sprite the creator's costume currently shows, and the trail
        // below reuses that sprite's texture.
        HatRenderer.sprite = hlb.Cosplay.HatRenderer.sprite;
        if (_visibility)
        {
            HatRenderer.enabled = true;
            // The trail is parented to the rotating child, so it spins with the hat.
            _trailVfx = VfxManager.SpawnEffect(VfxManager.PtrLib.TrailHuangHat, transform.position, Quaternion.identity, _rotate.transform);
            _trailVfx.GetComponent<HuangHatTrail>().SetTexture(HatRenderer.sprite.texture);

        }
        else
        {
            HatRenderer.enabled = false;
        }

        _spawnPassedTime = WbtTree.GeneralTimeSinceLoad;

        _hlbIsDashing = false;

        _goAcc = DefaultGoAcc;

        // The multipliers compound; both combat events together give 150 * 2 * 1.33 = 399.
        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Rmjl))
        {
            _goAcc *= 2;
        }

        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Food_Rjm))
        {
            _goAcc *= 1.33f;
        }

        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Uni_Jzlsxl, out RlSimpleFloat simpleFloat))
        {
            _goAcc *= simpleFloat.FloatValue;
        }

        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Uni_Jzgssc, out RlMultiFloat multiFloat))
        {
            _goAcc *= multiFloat.GetValue("Jzlsxl");
        }

        if (hlb.AcBuff.TryGetBuffLogic(StaticDataPkBuff.Can_Jyszh, out multiFloat))
        {
            _goAcc *= multiFloat.GetValue("Acc");
        }

        HyAudio.PostEvent(AK.EVENTS.PLAY_HATTHROW, gameObject);
    }

    /// <summary>
    /// Ends the lightning field only if it is still an active pooled object, and stops the trail
    /// effect without destroying it.
    /// </summary>
    public void OnDespawn()
    {
        if (_lightningField && _lightningField.gameObject.IsPoolSpawnedActiveGo())
        {
            _lightningField.ForceOver();
            _lightningField = null;
        }

        if (_trailVfx)
        {
            _trailVfx.StopAll();
        }
    }
    #endregion
}
