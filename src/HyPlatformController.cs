/*
 * Moves a 2D platformer character by hand: Tick reads input from HyInputManager, updates
 * horizontal and vertical speed, integrates a tentative position and then corrects it with rays.
 * Horizontal rays run before vertical ones, each shifting newPos in place; the collide flags then
 * zero speeds and pick the Ground, AirRise or AirFall state. The state and flags one Tick leaves
 * behind steer the next Tick's jump, drop-through and slope handling, and ability flags and
 * velocity setters let other code gate or override movement.
 */
using System;
using System.Collections.Generic;
using EvroVel.Tool;
using UnityEngine;
using ALRARO.VeldaRia;

public class HyPlatformController : MonoBehaviour
{
    /// <summary>
    /// Ground is set only by a bottom hit; in the air, vertical speed above zero gives AirRise, and
    /// zero or below gives AirFall.
    /// </summary>
    enum State
    {
        Ground,
        AirRise,
        AirFall,
    }

    public bool DebugDrawEnabled = true;

    public float BodyWidth = 0.5f;
    [HideInInspector]
    public float HorizontalSpeed = 6f;
    [HideInInspector]
    public float HorizontalSpeedLerpFactorOnGround = 20;
    public float HorizontalSpeedLerpFactorInAir = 5;
    [HideInInspector]
    public float OnGotGroundVelocityThreshold;
    public bool InfiniteAirJump;

    public Bounds StageBounds;


    [Header("Gravity: ")]
    [Tooltip("The force to apply vertically at all times")]
    public float Gravity = -30;
    [Tooltip("a multiplier applied to the character's gravity when going down")]
    public float FallMultiplier = 1;
    [Tooltip("a multiplier applied to the character's gravity when going up")]
    public float AscentMultiplier = 1;

    [Header("Raycast: ")]
    public int HorizontalExtraRaycastCount = 1;
    public int VerticalExtraRaycastCount = 1;
    public float HorizontalExtraRaycastInterval = 0.25f;
    public float VerticalExtraRaycastInterval = 0.25f;
    public float HorizontalRaycastDistance = 1f;
    public float VerticalRaycastDistance = 1f;
    public float RaycastOffsetY = 0.5f;
    public LayerMask StaticLayerMask;
    public LayerMask OneWayLayerMask;

    [Header("Jump: ")]
    public float JumpMinimumAirTime = 0.1f;
    public float JumpMinInterval = 0.1f;
    [Tooltip("defines how high the character can jump")]
    public float JumpHeight1st = 3;
    public float JumpHeight2nd = 2;
    public float JumpHeight3th = 1;
    [Tooltip("the amount by which we'll modify the current speed when the jump button gets released")]
    public float JumpRiseReleaseMultiplier = 0.5f;
    [Tooltip("a timeframe during which, after leaving the ground, the character can still trigger a jump")]
    public float CoyoteTime = .15f;
    [Tooltip("if the character lands, and the jump button's been pressed during that InputBufferDuration, a new jump will be triggered")]
    public float InputBufferDuration = .1f;
    public int AirJumpCount = 1;

    List<Vector2> _horizontalRaycastOrigin = new List<Vector2>();
    List<Vector2> _verticalRaycastOrigin = new List<Vector2>();

    private float _currentGravity;

    private bool _collideLeft;
    private bool _collideRight;
    private bool _collideTop;
    private bool _collideBottom;
    /// <summary>
    /// Normal of the last floor hit; ApplyHorizontalMoveInput turns it into the walking direction
    /// along slopes.
    /// </summary>
    private Vector2 _collideBottomNormal;

    private float _currentHorizontalSpeed;
    /// <summary>
    /// Unit direction that _currentHorizontalSpeed scales: the floor tangent when grounded, world
    /// right otherwise.
    /// </summary>
    private Vector2 _currentHorizontalPositiveDir;
    private Vector2 _currentVerticalPositiveDir = Vector2.up;
    private float _currentVerticalSpeed;

    private State _lastState;
    private State _state;
    /// <summary>
    /// One-way platform being dropped through; downward casts skip it until another collider is hit
    /// or a jump clears it.
    /// </summary>
    private Collider2D _ignoreGroundCollider;
    private Collider2D _currentGroundCollider;
    private float _lastJumpStartTime;
    /// <summary>
    /// Negative infinity keeps the drop-through buffer from firing before the crouch key is first
    /// held.
    /// </summary>
    private float _lastDetachDownTime = float.NegativeInfinity;
    private int _numberOfAirJumpsLeft;
    private float _lastJumpDownTime;
    private bool _checkJumpRiseReleaseDiscounted;
    private float _lastTimeGround;
    private bool _jumpCoyotoed;
    private bool _beGhost;
    private bool _frozen;
    private bool _jumpAbilityEnable;
    private bool _horizontalMoveAbilityEnable;
    private float _horizontalInputMultiplier = 1f;
    private bool _horizontalDrag;
    private bool _detachOneWayAbilityEnable;
    private bool _gravityAble = true;
    private float _gravityMultiplier = 1f;

    public System.Action<int> OnJump;
    public System.Action<float> OnGotGround;

    /// <summary>
    /// Velocity of the latest Tick before collision correction.
    /// </summary>
    private Vector2 _lastRealMoveVel;
    private ActorComponentBuff _acBuff;

    public bool Frozen => _frozen;
    public bool JumpAbilityEnable => _jumpAbilityEnable;
    public bool HorizontalMoveAbilityEnable => _horizontalMoveAbilityEnable;
    public float HorizontalInputMultiplier => _horizontalInputMultiplier;
    private bool HorizontalDrag => _horizontalDrag;
    public bool DetachOneWayAbilityEnable => _detachOneWayAbilityEnable;
    public Vector2 LastRealMoveVel => _lastRealMoveVel;


    private void Awake()
    {
        TryGetComponent(out _acBuff);
    }

    /// <summary>
    /// Order matters: inputs and gravity change speeds before integration, and the collide flags
    /// are cleared before RaycastAndModify so each Tick reports only its own contacts. A frozen
    /// controller neither moves nor changes state.
    /// </summary>
    public void Tick(float deltaTime, float timeSinceLevelLoad)
    {
        if (_frozen)
        {
            return;
        }


        ApplyHorizontalMoveInput(HyInputManager.GetLeftStick(), deltaTime);
        ApplyJumpInput(HyInputManager.GetJumpKey(GetKeyTypeEnum.Down), HyInputManager.GetJumpKey(GetKeyTypeEnum.Stay), timeSinceLevelLoad);
        ApplyDetachOneWayInput(HyInputManager.GetCrouchKey(GetKeyTypeEnum.Stay), timeSinceLevelLoad);
        ApplyGravity(deltaTime);

        Vector2 oldPos = transform.position;

        Vector2 velocity = _currentHorizontalPositiveDir * _currentHorizontalSpeed;
        velocity += _currentVerticalPositiveDir * _currentVerticalSpeed;
        _lastRealMoveVel = velocity;
        Vector2 newPos = oldPos + velocity * deltaTime;

        RefreshRayParameters(newPos);

        _collideLeft = false;
        _collideRight = false;
        _collideTop = false;
        _collideBottom = false;
        RaycastAndModify(ref newPos);

        // A contact zeroes speed on that axis so the next Tick does not keep pushing into the
        // surface.
        if (_collideRight || _collideLeft)
        {
            _currentHorizontalSpeed = 0;
        }

        if (_collideTop || _collideBottom)
        {
            _currentVerticalSpeed = 0;
        }

        // Landing refills air jumps, records the ground time for coyote jumps and rearms the
        // coyote jump.
        if (_collideBottom)
        {
            _lastState = _state;
            _state = State.Ground;
            ResetNumberOfAirJumpLeft();
            _lastTimeGround = timeSinceLevelLoad;
            _jumpCoyotoed = false;
        }
        else
        {
            if (_currentVerticalSpeed <= 0f)
            {
                _lastState = _state;
                _state = State.AirFall;
            }
            else
            {
                _lastState = _state;
                _state = State.AirRise;
            }
        }

        // A position at or below y = 0 is placed at y = 10.
        if (newPos.y <= 0f)
        {
            newPos.y = 10f;
        }

        transform.position = newPos;
    }

    /// <summary>
    /// The movement event fires for any non-zero input that survives the ability check, before the
    /// Reverse buff flips its sign. Speed eases toward the target only while horizontal drag is
    /// enabled; otherwise it stays as it is.
    /// </summary>
    private void ApplyHorizontalMoveInput(float input, float deltaTime)
    {
        if (!_horizontalMoveAbilityEnable)
        {
            input = 0f;
        }

        if (input != 0f)
        {
            EventChannelBus.Lib.OnHlbMoveHorizontal.Trigger();
        }

        if (_acBuff.HasBuff(StaticDataPkBuff.Reverse))
        {
            input *= -1f;
        }

        float lerpFactor = _state == State.Ground ? HorizontalSpeedLerpFactorOnGround : HorizontalSpeedLerpFactorInAir;
        float moveSpeed = HorizontalSpeed * input * _horizontalInputMultiplier;

        // _collideBottom still holds last Tick's result here. Rotating the floor normal by −90°
        // gives the tangent: (0, 1) gives (1, 0), and a slope normal (−0.6, 0.8) gives (0.8, 0.6),
        // so positive speed climbs it.
        if (_collideBottom)
        {
            Vector2 dir = Quaternion.Euler(0f, 0f, -90f) * _collideBottomNormal;
            _currentHorizontalPositiveDir = dir.normalized;
        }
        else
        {
            _currentHorizontalPositiveDir = Vector2.right;
        }

        if (_horizontalDrag)
        {
            // Each Tick closes a fraction lerpFactor × deltaTime of the gap: on ground 20 × 0.02 =
            // 0.4, so speed 0 heading for 6 becomes 2.4.
            _currentHorizontalSpeed = Mathf.Lerp(_currentHorizontalSpeed, moveSpeed, lerpFactor * deltaTime);
        }
    }

    /// <summary>
    /// Priority runs from a buffered jump on the Tick after landing, to a fresh press (coyote,
    /// ground or air jump), to the release cut while rising. The state fields read here were set by
    /// the previous Tick's collision pass.
    /// </summary>
    private void ApplyJumpInput(bool jumpKeyDown, bool jumpKeyHold, float currentTimeSinceLevelLoad)
    {
        // Launch speed is √(2·h·|Gravity|): height 3 with Gravity −30 gives √180 ≈ 13.4. Both
        // combat-event scalings can stack, 3 × 0.8 × 1.3 = 3.12. The apex reaches h only when the
        // rising gravity ApplyGravity uses equals Gravity.
        void DoJump(float height, int jumpCount)
        {
            if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.CobblestoneRoadII))
            {
                height *= 0.8f;
            }

            if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.HydrangeaTimeII))
            {
                height *= 1.3f;
            }

            _currentVerticalSpeed = Mathf.Sqrt(2 * height * Mathf.Abs(Gravity));

            _lastState = _state;
            _state = State.AirRise;

            _lastJumpStartTime = currentTimeSinceLevelLoad;
            _checkJumpRiseReleaseDiscounted = true;
            // Clearing the ignored collider lets a platform being dropped through catch the
            // character again.
            _ignoreGroundCollider = null;
            OnJump?.Invoke(jumpCount);

            switch (jumpCount)
            {
                case 1:
                    EventChannelBus.Lib.OnHlbJumpBase.Trigger();
                    return;
                case 2:
                    EventChannelBus.Lib.OnHlbJumpDouble.Trigger();
                    return;
            }
        }

        // Both inputs become false, so new presses are blocked, and a rise still under way reads
        // as released and gets the release cut; the buffered landing jump below looks at neither
        // input.
        if (!_jumpAbilityEnable)
        {
            jumpKeyDown = false;
            jumpKeyHold = false;
        }

        // _lastJumpDownTime is stored only on counted presses, so a press 0.06 before the landing
        // Tick, with a 0.1 buffer, jumps as soon as the feet touch.
        if (_lastState == State.AirFall
            && _state == State.Ground
            && currentTimeSinceLevelLoad - _lastJumpDownTime < InputBufferDuration)
        {
            DoJump(JumpHeight1st, 1);
        }
        else if (jumpKeyDown)
        {
            // Presses closer than JumpMinInterval to the last counted press are dropped and do not
            // refresh the buffer time.
            if (currentTimeSinceLevelLoad - _lastJumpDownTime < JumpMinInterval)
            {
                return;
            }

            _lastJumpDownTime = currentTimeSinceLevelLoad;

            // Coyote jump: allowed while falling within CoyoteTime of the last grounded Tick, once
            // per time the character leaves the ground.
            if (_state == State.AirFall
                && currentTimeSinceLevelLoad - _lastTimeGround < CoyoteTime
                && !_jumpCoyotoed)
            {
                DoJump(JumpHeight1st, 1);
                _jumpCoyotoed = true;
            }
            else if (_state == State.Ground)
            {
                DoJump(JumpHeight1st, 1);
            }
            else if (_numberOfAirJumpsLeft > 0 || InfiniteAirJump)
            {
                if (_numberOfAirJumpsLeft == AirJumpCount)
                {
                    DoJump(JumpHeight2nd, 2);
                    _numberOfAirJumpsLeft -= 1;
                }
                else
                {
                    DoJump(JumpHeight3th, 3);
                    if (!InfiniteAirJump)
                    {
                        _numberOfAirJumpsLeft -= 1;
                    }
                }
            }
        }
        else if (!jumpKeyHold
                 && _state == State.AirRise
                 && (currentTimeSinceLevelLoad - _lastJumpStartTime) > JumpMinimumAirTime
                 && _checkJumpRiseReleaseDiscounted)
        {
            // Reached when the key is not held while rising past JumpMinimumAirTime: the speed is
            // cut once, 13.4 becoming 6.7 at 0.5, until the next DoJump rearms the flag.
            _checkJumpRiseReleaseDiscounted = false;
            _currentVerticalSpeed *= JumpRiseReleaseMultiplier;
        }

        // Holding the key through the apex, the Tick where rising turned to falling, raises the
        // high-jump event.
        if (jumpKeyHold
            && _lastState == State.AirRise
            && _state == State.AirFall)
        {
            EventChannelBus.Lib.OnHlbJumpHigh.Trigger();
        }
    }

    /// <summary>
    /// The held crouch key refreshes the press time every Tick, so on the ground a drop-through is
    /// requested at once, or within InputBufferDuration after release. Only a floor on
    /// OneWayLayerMask is marked ignored, and the next downward cast skips it.
    /// </summary>
    private void ApplyDetachOneWayInput(bool detachKeyDown, float currentTimeSinceLevelLoad)
    {
        if (!_detachOneWayAbilityEnable)
        {
            return;
        }

        if (detachKeyDown)
        {
            _lastDetachDownTime = currentTimeSinceLevelLoad;
        }

        if (_state == State.Ground)
        {
            bool detach = false;
            if (detachKeyDown)
            {
                detach = true;
            }
            else if (currentTimeSinceLevelLoad - _lastDetachDownTime < InputBufferDuration)
            {
                detach = true;
            }

            if (detach)
            {
                bool inSet = CheckLayer(OneWayLayerMask, _currentGroundCollider.gameObject.layer);
                if (inSet)
                {
                    _ignoreGroundCollider = _currentGroundCollider;
                    EventChannelBus.Lib.OnHlbMoveDown.Trigger();
                }
            }
        }
    }

    /// <summary>
    /// Rising divides gravity by AscentMultiplier and falling multiplies it by FallMultiplier: −30
    /// with FallMultiplier 2 gives −60. It also applies on the ground, where the next bottom hit
    /// zeroes the speed again.
    /// </summary>
    private void ApplyGravity(float deltaTime)
    {
        if (!_gravityAble)
        {
            return;
        }

        float gravity = Gravity * _gravityMultiplier;
        if (_currentVerticalSpeed > 0f)
        {
            gravity /= AscentMultiplier;
        }

        if (_currentVerticalSpeed < 0f)
        {
            gravity *= FallMultiplier;
        }

        _currentGravity = gravity;
        _currentVerticalSpeed += _currentGravity * deltaTime;
    }

    /// <summary>
    /// With count 1 and interval 0.25, horizontal origins sit at heights 0.5, 0.75 and 0.25 above
    /// the position, and vertical origins at x, x+0.25 and x−0.25 at height 0.5.
    /// </summary>
    private void RefreshRayParameters(Vector2 newPos)
    {
        Vector2 workPos = newPos + Vector2.up * RaycastOffsetY;

        _horizontalRaycastOrigin.Clear();
        _horizontalRaycastOrigin.Add(workPos);
        for (int i = 0; i < HorizontalExtraRaycastCount; i++)
        {
            Vector2 offset = Vector2.up * HorizontalExtraRaycastInterval * (i + 1);
            _horizontalRaycastOrigin.Add(workPos + offset);
            _horizontalRaycastOrigin.Add(workPos - offset);
        }

        _verticalRaycastOrigin.Clear();
        _verticalRaycastOrigin.Add(workPos);
        for (int i = 0; i < VerticalExtraRaycastCount; i++)
        {
            Vector2 offset = Vector2.right * VerticalExtraRaycastInterval * (i + 1);
            _verticalRaycastOrigin.Add(workPos + offset);
            _verticalRaycastOrigin.Add(workPos - offset);
        }
    }


    /// <summary>
    /// Both passes cast from origins built before either correction, and each shifts the same
    /// newPos.
    /// </summary>
    private void RaycastAndModify(ref Vector2 newPos)
    {
        RaycastAndModifyHorizontal(ref newPos);
        RaycastAndModifyVertical(ref newPos);
    }

    /// <summary>
    /// With real horizontal speed, rays point along the motion. At near-zero speed, only while
    /// falling, both sides are cast so walls beside the character push it out.
    /// </summary>
    private void RaycastAndModifyHorizontal(ref Vector2 newPos)
    {
        if (Mathf.Abs(_currentHorizontalSpeed) > 0.001f)
        {
            Vector2 dir = _currentHorizontalPositiveDir * ((_currentHorizontalSpeed > 0f) ? 1 : -1);
            RaycastAndModifyHorizontal(dir, ref newPos);
        }
        else
        {
            if (_currentVerticalSpeed < 0)
            {
                RaycastAndModifyHorizontal(_currentHorizontalPositiveDir, ref newPos);
                RaycastAndModifyHorizontal(-_currentHorizontalPositiveDir, ref newPos);
            }
        }
    }

    /// <summary>
    /// A solid hit moves the position back by the overlap, so the wall ends
    /// HorizontalRaycastDistance from the origin: distance 1 and a hit at 0.3 push back 0.7.
    /// One-way layers never block sideways.
    /// </summary>
    private void RaycastAndModifyHorizontal(Vector2 dir, ref Vector2 newPos)
    {
        Vector2 oldPos = newPos;
        if (DirectionRaycast(out RaycastHit2D hit, _horizontalRaycastOrigin, dir, HorizontalRaycastDistance, Color.cyan)
            && !CheckLayer(OneWayLayerMask, hit.collider.gameObject.layer))
        {
            // 因为 not In onewayLM 才会走到这里
            {
                // A normal pointing toward +x sets _collideRight, any other sets _collideLeft;
                // Tick zeroes horizontal speed for either.
                if (hit.normal.x > 0)
                {
                    _collideRight = true;
                }
                else
                {
                    _collideLeft = true;
                }

                float distance = HorizontalRaycastDistance - hit.distance;
                newPos = oldPos + distance * -dir;
            }
        }

        // The previous x, the new x, BodyWidth and the stage width go to Utility.BoundedPosX,
        // whose output replaces x.
        Utility.BoundedPosX(out float x, oldPos.x, newPos.x, BodyWidth, StageBounds.size.x);
        newPos.x = x;
    }

    /// <summary>
    /// Casts up while rising and down otherwise, so zero speed still probes the floor. Hits whose
    /// normal is more than 45° from facing the ray are dropped, so walls and steep slopes count as
    /// neither floor nor ceiling.
    /// </summary>
    private void RaycastAndModifyVertical(ref Vector2 newPos)
    {
        Vector2 rayDir = _currentVerticalSpeed > 0f ? _currentVerticalPositiveDir : -_currentVerticalPositiveDir;
        bool hitted = DirectionRaycast(out RaycastHit2D hit, _verticalRaycastOrigin, rayDir, VerticalRaycastDistance, Color.yellow);
        if (Vector2.Angle(hit.normal, -rayDir) > 45)
        {
            hitted = false;
        }

        bool modified = false;
        // Ceilings skip one-way layers so the character rises through them; floors accept them.
        if (_currentVerticalSpeed > 0f && hitted
                                       && !CheckLayer(OneWayLayerMask, hit.collider.gameObject.layer))
        {
            _collideTop = true;
            modified = true;
        }

        // Grounded before and after are compared so OnGotGround fires once per landing; it gets
        // the falling speed because Tick zeroes vertical speed only afterwards.
        bool previousGrounded = _currentGroundCollider;

        if (_currentVerticalSpeed < 0f && hitted)
        {
            // While dropping through, the ignored platform neither grounds nor snaps; the first
            // other collider grounds normally and ends the drop.
            if (_ignoreGroundCollider)
            {
                if (hit.collider != _ignoreGroundCollider)
                {
                    _collideBottom = true;
                    _collideBottomNormal = hit.normal;
                    _currentGroundCollider = hit.collider;
                    modified = true;

                    _ignoreGroundCollider = null;
                }
            }
            else
            {
                _collideBottom = true;
                _collideBottomNormal = hit.normal;
                _currentGroundCollider = hit.collider;
                modified = true;
            }
        }
        else
        {
            // Not falling onto a hit, rising included, clears the ground collider, so the next
            // landing counts as new.
            _currentGroundCollider = null;
        }

        bool currentGrounded = _currentGroundCollider;
        if (!previousGrounded && currentGrounded)
        {
            OnGotGround?.Invoke(Mathf.Abs(_currentVerticalSpeed));
            EventChannelBus.Lib.OnHlbGotGround.Trigger();
        }

        if (modified)
        {
            // Snaps so the surface lies VerticalRaycastDistance from the origin: distance 1 and a
            // hit at 0.55 move 0.45 against the ray.
            float distance = VerticalRaycastDistance - hit.distance;
            newPos = newPos + distance * -rayDir;
        }

        // The stage height StageBounds.size.y is used as an absolute top y value.
        float left;
        left = StageBounds.size.y;

        if (newPos.y > left)
        {
            newPos.y = left;
        }
    }

    /// <summary>
    /// Returns the first hit in origin order, center first, not the nearest; ghost mode reports no
    /// hits, so nothing blocks or grounds the character.
    /// </summary>
    private bool DirectionRaycast(out RaycastHit2D hit, List<Vector2> startList
        , Vector2 dir, float distance, Color c)
    {
        hit = default;

        if (_beGhost)
        {
            return false;
        }

        for (int i = 0; i < startList.Count; i++)
        {
            Vector2 start = startList[i];
            RaycastHit2D newHit = Raycast(start, dir, distance, StaticLayerMask, c);
            if (newHit)
            {
                hit = newHit;
                return true;
            }
        }

        return false;
    }

    private RaycastHit2D Raycast(Vector2 rayOriginPoint, Vector2 rayDirection, float rayDistance, LayerMask mask, Color color)
    {
        if (DebugDrawEnabled)
        {
            Debug.DrawRay(rayOriginPoint, rayDirection * rayDistance, color);
        }

        return Physics2D.Raycast(rayOriginPoint, rayDirection, rayDistance, mask);
    }

    /// <summary>
    /// True when the layer's bit is already in the mask: mask 0b0100 with layer 2 gives 0b0100 |
    /// 0b0100, unchanged.
    /// </summary>
    private static bool CheckLayer(LayerMask mask, int layer)
    {
        return mask == (mask | (1 << layer));
    }

    public bool IsGrounded()
    {
        return _state == State.Ground;
    }

    public bool IsMovingDown()
    {
        return _currentVerticalSpeed < 0f;
    }

    public bool IsJumpRise()
    {
        return _state == State.AirRise;
    }

    /// <summary>
    /// Clearing the velocity matters because a frozen Tick returns before updating it.
    /// </summary>
    public void SetFrozen(bool frozen)
    {
        _frozen = frozen;
        _lastRealMoveVel = Vector2.zero;
    }

    public void SetBeGhost(bool beGhost)
    {
        _beGhost = beGhost;
    }

    public void SetJumpAbility(bool enable)
    {
        _jumpAbilityEnable = enable;
    }

    public void SetHorizontalMoveAbility(bool enable)
    {
        _horizontalMoveAbilityEnable = enable;
    }

    public void SetHorizontalInputMultiplier(float horizontalInputMultiplier)
    {
        _horizontalInputMultiplier = horizontalInputMultiplier;
    }

    public void SetHorizontalDrag(bool enable)
    {
        _horizontalDrag = enable;
    }

    public void SetDetachOneWayAbility(bool enable)
    {
        _detachOneWayAbilityEnable = enable;
    }

    public void SetGravityAble(bool enable)
    {
        _gravityAble = enable;
    }

    public void SetGravityMultiplier(float multiplier)
    {
        _gravityMultiplier = multiplier;
    }

    public void ResetNumberOfAirJumpLeft()
    {
        _numberOfAirJumpsLeft = AirJumpCount;
    }

    /// <summary>
    /// Speeds are taken on world axes: the direction resets to world right and the release cut is
    /// disarmed. Positive y forces AirRise; zero or negative turns only a non-ground state into
    /// AirFall, so standing stays Ground.
    /// </summary>
    public void InstantlyChangeVelocity(Vector2 vel)
    {
        _currentHorizontalSpeed = vel.x;
        _currentHorizontalPositiveDir = Vector2.right;
        _currentVerticalSpeed = vel.y;
        _checkJumpRiseReleaseDiscounted = false;

        if (_currentVerticalSpeed > 0f)
        {
            _lastState = _state;
            _state = State.AirRise;
        }
        else
        {
            if (_state != State.Ground)
            {
                _lastState = _state;
                _state = State.AirFall;
            }
        }
    }

    /// <summary>
    /// Speeds (4, 10) with multipliers (0.5, 0) give (2, 0); the direction then becomes world
    /// right, even on a slope.
    /// </summary>
    public void InstantlyMultipleVelocity(float multiplierX, float multiplierY)
    {
        InstantlyChangeVelocity(new Vector2(_currentHorizontalSpeed * multiplierX
            , _currentVerticalSpeed * multiplierY));
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireCube(transform.position, new Vector3(BodyWidth, .1f, 1f));
    }
}
