/*
 * Pooled flying sword driven by a four-state machine in Update. ToSurroundState pins it to a
 * socket, and ToWanderState launches it toward the mouse. While wandering it looks for nearby
 * enemy hurt boxes and switches to tracking, turning faster the longer it tracks. A hit on a
 * Metal, Wood or Flesh surface applies sword damage and knockback, raises OnSwordHit and enters
 * WaitForDespawn, which hides and freezes the sword and returns it to the pool after one second.
 * Wander and Track end the same way once FreeLifeTime has passed since launch.
 */
using EvroVel.Tool;
using Lean.Pool;
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;
using static ALRARO.WbtTree;

public class Sword : MonoBehaviour, IPoolable
{
    /// <summary>
    /// HitActor is set only while OnSwordHit is being invoked, so listeners can read which actor
    /// was hit. It is null at all other times.
    /// </summary>
    public ActorComponentBase HitActor { get; private set; }

    public TrailRenderer Trail;
    public GameObject PresentationGo;

    public float FreeLifeTime = 4f;

    public float FlySpeed = 5f;
    public float FlyRotateSpeedMax = 180f;
    public float FlyRotateSpeedMin = 90f;
    public float FlyRotateSpeedChangeDuration = 1.5f;
    public float CheckRadius = 4f;
    public float KnockBackForce = 2f;

    [Header("Events")] public UnityEvent OnSwordSpawn;
    public UnityEvent OnSwordHit;

    /// <summary>
    /// Reused buffer for SearchTarget: at most eight hurt boxes are considered per search.
    /// </summary>
    private readonly Collider2D[] _cache = new Collider2D[8];

    private ActorComponentMovement _acMovement;
    private ActorComponentHit _acHit;

    private float _wanderStartTime;
    private float _trackStartTime;
    private float _waitingForDespawnStartTime;

    private Rigidbody2D rigid;
    private State _currentState;
    private Transform _surroundSocket;
    private Vector2 _wanderDir;
    private Vector2 _vel;
    private HurtBox _trackTarget;

    private ActorComponentBase _latestHitOne;

    private void Awake()
    {
        _acMovement = GetComponent<ActorComponentMovement>();
        _acHit = GetComponent<ActorComponentHit>();

        _acHit.SetTargetActorType(ActorType.Enemy);
        _acHit.SetIgnoreOwnerIfExist(true);
    }

    private void HitCallback(HitBox self, HurtBox other)
    {
        var force = KnockBackForce;
        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.JLly))
            force *= 2f;
        // Knockback is the movement velocity times the force, so it follows the flight direction.
        // The JLly perk doubles the force here and also doubles the flight speed.
        var knockBackVelocity = force * _acMovement.Velocity;
        var contactPoint = Vector2.Lerp(self.transform.position, other.transform.position, 0.5f);
        var surfaceType = other.BoxSurfaceType;
        // Null, Ground and Air surfaces are ignored and the sword keeps flying. An unlisted
        // surface value throws.
        switch (surfaceType)
        {
            case BoxSurfaceType.Null:
            case BoxSurfaceType.Ground:
            case BoxSurfaceType.Air:
                return;
            case BoxSurfaceType.Metal:
            case BoxSurfaceType.Wood:
            case BoxSurfaceType.Flesh:
                var damage = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageSword).GetModifiedValue();
                var eventData = HitHurtEventData.Create(self).SetDamage(damage, DamageType.Sword)
                    .SetContact(contactPoint, knockBackVelocity);
                other.GetHurt(eventData);

                _latestHitOne = other.AcHurt.AcBase;
                HitActor = _latestHitOne;
                OnSwordHit.Invoke();
                HitActor = null;

                // WaitForDespawn does no overlap checks, so from the next frame on this sword can
                // no longer hit anything.
                ToWaitingForDespawnState();
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    private void Update()
    {
        var tf = transform;
        switch (_currentState)
        {
            case State.Surround:
            {
                _acHit.Overlap(HitCallback);
                // The sword is copied onto the socket every frame, so it follows a moving socket
                // while still hitting.
                tf.position = _surroundSocket.position;
                tf.rotation = _surroundSocket.rotation;
                break;
            }
            case State.Wander:
            {
                _acHit.Overlap(HitCallback);
                var speed = FlySpeed;
                if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.JLly))
                    speed *= 2f;
                var lookRotation = Utility.XLookRotation2D(_wanderDir);
                // Wander turns toward the fixed launch direction at FlyRotateSpeedMin degrees per
                // second and always flies along its facing. The path therefore curves from the
                // socket's heading toward the mouse.
                tf.rotation = Quaternion.RotateTowards(tf.rotation, lookRotation, FlyRotateSpeedMin * GeneralDeltaTime);
                _acMovement.SetVelocity(tf.right * speed);

                // 自由飞行一段时间
                if (GeneralTimeSinceLoad - _wanderStartTime > FreeLifeTime)
                    ToWaitingForDespawnState();

                _trackTarget = SearchTarget();
                if (_trackTarget)
                {
                    _currentState = State.Track;
                    _trackStartTime = GeneralTimeSinceLoad;
                }

                break;
            }
            case State.Track:
            {
                _acHit.Overlap(HitCallback);
                if (_trackTarget)
                {
                    // The turn rate ramps from min to max over FlyRotateSpeedChangeDuration. With
                    // the defaults, 0.75 s into tracking gives progress 0.5 and 135 degrees per
                    // second.
                    var progress01 = Mathf.Clamp01((GeneralTimeSinceLoad - _trackStartTime) /
                                                   FlyRotateSpeedChangeDuration);
                    var rotateSpeed = Mathf.Lerp(FlyRotateSpeedMin, FlyRotateSpeedMax, progress01);
                    var lookRotation =
                        Utility.XLookRotation2D((Vector2)(_trackTarget.transform.position - tf.position));
                    tf.rotation = Quaternion.RotateTowards(tf.rotation, lookRotation, rotateSpeed * GeneralDeltaTime);
                }
                else
                {
                    // Once the target is gone, the sword keeps its heading and searches again each
                    // frame.
                    _trackTarget = SearchTarget();
                }

                {
                    var speed = FlySpeed;
                    if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.JLly))
                        speed *= 2f;
                    _acMovement.SetVelocity(tf.right * speed);
                }

                // 自由飞行一段时间
                if (GeneralTimeSinceLoad - _wanderStartTime > FreeLifeTime)
                    ToWaitingForDespawnState();
                break;
            }
            case State.WaitForDespawn:
            {
                if (GeneralTimeSinceLoad - _waitingForDespawnStartTime > 1f)
                    AlraroPool.Despawn(gameObject);
                break;
            }
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// OnSpawn reverses the hiding, hit disabling and "sword" freeze applied by
    /// ToWaitingForDespawnState, but leaves the state unchanged. Callers choose a state with
    /// ToSurroundState or ToWanderState after spawning.
    /// </summary>
    public void OnSpawn()
    {
        PresentationGo.SetActive(true);
        _acHit.EnableHit = true;
        _acMovement.ReleaseFrozen("sword");
        OnSwordSpawn.Invoke();
    }

    public void OnDespawn()
    {
    }

    public void ToSurroundState(Transform socket)
    {
        _surroundSocket = socket;
        var tf = transform;
        tf.position = _surroundSocket.position;
        tf.rotation = _surroundSocket.rotation;

        _currentState = State.Surround;
        // The trail is shorter while orbiting (0.2) than in free flight (0.5).
        Trail.time = 0.2f;
    }

    public void ToWanderState()
    {
        _surroundSocket = null;
        _wanderDir = (HyInputManager.CurrentMouseWorldPos - (Vector2)transform.position).normalized;
        _currentState = State.Wander;
        _wanderStartTime = GeneralTimeSinceLoad;
        _trackTarget = null;
        Trail.time = 0.5f;
    }

    private void ToWaitingForDespawnState()
    {
        _currentState = State.WaitForDespawn;
        _acHit.EnableHit = false;
        _acMovement.AcquireFrozen("sword");
        PresentationGo.SetActive(false);
        _waitingForDespawnStartTime = GeneralTimeSinceLoad;
    }

    /// <summary>
    /// Returns the first enemy hurt box that accepts damage in the query's result order, not
    /// necessarily the nearest one.
    /// </summary>
    private HurtBox SearchTarget()
    {
        var count = Physics2D.OverlapCircleNonAlloc(transform.position, CheckRadius, _cache,
            (int)HyLayer.LayerMask_HurtBox);
        for (var i = 0; i < count; i++)
        {
            var hurtBox = _cache[i].GetComponent<HurtBox>();
            if (hurtBox.ActorType == ActorType.Enemy && hurtBox.ReceiveDamage)
                return hurtBox;
        }

        return null;
    }

    private enum State
    {
        /// <summary>
        /// The sword is pinned to _surroundSocket and can still hit.
        /// </summary>
        Surround,

        /// <summary>
        /// 漫游
        /// </summary>
        Wander,

        /// <summary>
        /// The sword steers toward _trackTarget with a turn rate that rises over time.
        /// </summary>
        Track,

        /// <summary>
        /// 等待回收
        /// </summary>
        WaitForDespawn,
    }
}
