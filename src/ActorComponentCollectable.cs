/*
 * Drives a pooled pickup that bounces on the ground, slows horizontally, can be pulled toward a
 * track target, is collected by touching flesh hurt boxes and is knocked back when hurt. Update
 * ages the object and recycles it below a fixed height. It runs hit overlaps while the moment
 * controller is idle, then either steers toward the target or restores the movement defaults
 * captured in Awake. Recycle and OnDespawn reset the state that matters for reuse.
 */
using Lean.Pool;
using System;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class ActorComponentCollectable : MonoBehaviour, IPoolable
{
    public bool DampVelocityOnSetTrackTarget;

    public float RadiusDampMultiplier = 1;

    private int _startConsumeTime;
    private int _currentRemainConsumeTime = 1;
    /// <summary>
    /// Ratio of remaining to starting collections, e.g. 2 of 3 left gives about 0.67.
    /// </summary>
    public float RemainConsumeRatio01
    {
        get => _currentRemainConsumeTime * 1f / _startConsumeTime;
    }
    public bool Attractable;
    public float MinBounceHeight = 0.5f;
    public float MaxBounceHeight = 10;
    public float SpeedXDragAcc = 4;
    public float AttractedSpeed = 120;
    public float AttractedAcc = 60;

    [Range(0, 1)]
    public float SpeedYBounceDecay = 0.5f;

    public float ProtectTime = 0.25f;
    public float GetHurtXSpeedDecay = 0.5f;
    public float GetHurtYSpeed = 5;

    public SpriteRenderer WarningSpriteRenderers;

    private ActorComponentMovement _acMovement;
    private float _elapsedTime; // 生成后经过的时间
    private int _bounceCount;
    private const float RECYCLE_Y = -10;

    private float _lastHurtTime;
    private const float HURT_INTERVAL = 0.5f;

    public event Action OnSpawned;
    public event Action OnCollect;
    public event Action OnRecycle;
    public event Action<Vector2> OnKnockBack;
    public event Action<int> OnGotGround;

    private ActorComponentHit _acHit;
    private ActorComponentHurt _acHurt;
    private Transform _trackTarget;
    private float _defaultGravity;
    private bool _defaultCheckNormalPlatform;
    private bool _defaultCheckOneWayPlatform;
    /// <summary>
    /// True during the first ProtectTime seconds after spawn; collection, knock-back and attraction
    /// are ignored meanwhile.
    /// </summary>
    public bool SpawnProtected => _elapsedTime < ProtectTime;
    public Transform TrackTarget => _trackTarget;
    private void Awake()
    {
        _acMovement = GetComponent<ActorComponentMovement>();
        _acHit = GetComponent<ActorComponentHit>();
        // Only actors of type Hlb are hit, each at most once per 0.15 seconds.
        _acHit.SetTargetActorType(ActorType.Hlb);
        _acHit.SetMinHitIntervalForEachActor(0.15f);
        _acHurt = GetComponent<ActorComponentHurt>();
        _acHurt.OnGetHurt += OnGetHurt;
        // The starting gravity and platform checks are stored so Update can restore them whenever
        // no target is tracked.
        _defaultGravity = _acMovement.Gravity;
        _defaultCheckNormalPlatform = _acMovement.CheckNormalPlatform;
        _defaultCheckOneWayPlatform = _acMovement.CheckOneWayPlatform;
    }

    public void SetConsumeTime(int consumeTime)
    {
        _startConsumeTime = consumeTime;
        _currentRemainConsumeTime = _startConsumeTime;
    }

    public void SetScale(float scale)
    {
        transform.localScale = Vector3.one * scale;
    }

    private void OnEnable()
    {
        _acMovement.OnGotGround += OnGround;
    }

    private void OnDisable()
    {
        _acMovement.OnGotGround -= OnGround;
    }

    private void Update()
    {
        _elapsedTime += WbtTree.GeneralDeltaTime;
        if (transform.position.y < RECYCLE_Y)
        {
            Recycle();
            return;
        }

        if (MomentController.Instance.IsIdleState())
        {
            _acHit.Overlap(HitCallback);
        }

        if (_trackTarget)
        {
            // Gravity and platform collision are off while tracking, so the pickup flies straight
            // through ground toward the target.
            _acMovement.Gravity = 0;
            _acMovement.CheckNormalPlatform = false;
            _acMovement.CheckOneWayPlatform = false;
            Vector2 diff = _trackTarget.position - transform.position;
            var dir = diff.normalized;

            // Beyond 2.5 units the velocity turns toward full AttractedSpeed by at most
            // AttractedAcc per second; closer in it is lerped toward it by 5 times the frame time.
            if (diff.magnitude > 2.5f)
            {
                var newVel = _acMovement.Velocity;
                newVel = Vector2.MoveTowards(newVel, dir * AttractedSpeed, AttractedAcc * WbtTree.GeneralDeltaTime);
                _acMovement.SetVelocity(newVel);
            }
            else
            {
                var newVel = _acMovement.Velocity;
                newVel = Vector2.Lerp(newVel, dir * AttractedSpeed, 5 * WbtTree.GeneralDeltaTime);
                _acMovement.SetVelocity(newVel);
            }
        }
        else
        {
            _acMovement.Gravity = _defaultGravity;
            _acMovement.CheckNormalPlatform = _defaultCheckNormalPlatform;
            _acMovement.CheckOneWayPlatform = _defaultCheckOneWayPlatform;
            var newVel = _acMovement.Velocity;
            // Without a target only horizontal speed decays, by SpeedXDragAcc per second toward
            // zero; vertical motion is left to gravity.
            newVel.x = Mathf.MoveTowards(newVel.x, 0, WbtTree.GeneralDeltaTime * SpeedXDragAcc);
            _acMovement.SetVelocity(newVel);
        }

        // Resting on ground gets an upward kick at the MinBounceHeight speed every frame, so the
        // pickup keeps hopping.
        if (_acMovement.IsOnGround)
        {
            var height = BounceForce(MinBounceHeight);
            var newVel = new Vector2(_acMovement.Velocity.x, height);
            _acMovement.SetVelocity(newVel);
        }
    }

    /// <summary>
    /// Launch speed that reaches the given height, sqrt(2gh); with gravity 20 and height 0.5 this
    /// is sqrt(20), about 4.47. Abs keeps the root defined for negative gravity, and zero gravity
    /// while tracking gives zero.
    /// </summary>
    private float BounceForce(float height)
    {
        return Mathf.Sqrt(Mathf.Abs(2 * _acMovement.Gravity * height));
    }

    private void OnGround(Vector2 lastVel)
    {
        _bounceCount++;
        OnGotGround?.Invoke(_bounceCount);
        // Landing speed times SpeedYBounceDecay is clamped between the min and max bounce speeds:
        // landing at 30 with decay 0.5 and gravity 20 gives 15, which lies within 4.47 and 20.
        var yImpact = Mathf.Abs(lastVel.y) * SpeedYBounceDecay;
        var minForce = BounceForce(MinBounceHeight);
        var maxForce = BounceForce(MaxBounceHeight);
        var newImpact = Mathf.Clamp(yImpact, minForce, maxForce);
        var newVel = new Vector2(lastVel.x, newImpact);
        _acMovement.SetVelocity(newVel);
    }

    public void Recycle()
    {
        _bounceCount = 0;
        OnRecycle?.Invoke();
        AlraroPool.Despawn(gameObject, 0);
    }

    private void TryCollect()
    {
        // Each accepted flesh hit uses one collection and raises OnCollect; reaching zero returns
        // the object to the pool.
        if (SpawnProtected) return;
        _currentRemainConsumeTime--;
        OnCollect?.Invoke();
        if (_currentRemainConsumeTime <= 0)
        {
            Recycle();
        }
    }

    private void TryKnockBack(Vector2 dir)
    {
        if (SpawnProtected) return;
        _acMovement.SetVelocity(new Vector2(dir.x * GetHurtXSpeedDecay, GetHurtYSpeed));
        OnKnockBack?.Invoke(dir);
    }

    private void HitCallback(HitBox self, HurtBox other)
    {
        if (other.BoxSurfaceType == BoxSurfaceType.Flesh)
        {
            TryCollect();
        }
    }

    private void OnGetHurt(HitHurtEventData eventData)
    {
        // Knock-back happens at most once per HURT_INTERVAL of general time, however many hurt
        // events arrive.
        if (WbtTree.GeneralTimeSinceLoad - _lastHurtTime > HURT_INTERVAL)
        {
            _lastHurtTime = WbtTree.GeneralTimeSinceLoad;
            TryKnockBack(eventData.Impact);
        }
    }

    /// <summary>
    /// OnSpawn and OnDespawn are the IPoolable hooks; OnDespawn clears age, bounce count and target
    /// so the next spawn starts protected and untracked.
    /// </summary>
    public void OnSpawn()
    {
        OnSpawned?.Invoke();
    }

    public void OnDespawn()
    {
        _elapsedTime = 0;
        _bounceCount = 0;
        _trackTarget = null;
    }

    public void SetTrackTarget(Transform t)
    {
        if (!Attractable) return;
        if (SpawnProtected) return;
        // The first accepted target is kept; later calls are ignored until OnDespawn clears it.
        if (_trackTarget) return;
        _trackTarget = t;
        if (DampVelocityOnSetTrackTarget)
        {
            _acMovement.SetVelocity(_acMovement.Velocity * 0.2f);
        }
    }

    public void ResetBounceCount()
    {
        _bounceCount = 0;
    }
}
