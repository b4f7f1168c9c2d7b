/*
 * Moves a 2D body by hand each physics step: optional damping toward zero, scaled gravity and a
 * speed cap, then a raycast pass that may change the step before Rigidbody2D.MovePosition applies
 * it. Horizontal position is also held inside the current stage bounds from BattleLogic. After the
 * move, velocity parts that point into a contact reported by the raycaster are zeroed, and a
 * landing raises OnGround with the velocity from before the reset. Raycaster must be assigned
 * before the first FixedUpdate.
 */
using System;
using EvroVel.Tool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

[RequireComponent(typeof(BoxCollider2D), typeof(Rigidbody2D))]
public class RaycastPhysicsObject : MonoBehaviour
{
    [HideInInspector] public Vector2 Velocity;

    public float DampXTime = 1f;

    public float DampYTime = 1f;

    public float GravityScale = 1f;

    public float MaxSpeed = 30f;

    public bool HorizontalDamp;

    public bool VerticalDamp;

    public PlatformerRaycaster Raycaster;

    private float _currentXAcceleration = 0f;

    private float _currentYAcceleration = 0f;

    public event Action<Vector2> OnGround;
    private Rigidbody2D _rb;
    private BoxCollider2D _pushBox;
    private void Awake()
    {
        TryGetComponent(out _rb);
        TryGetComponent(out _pushBox);
    }

    protected virtual void OnEnable()
    {
        // These hold SmoothDamp's running rate; clearing them stops a re-enabled object from
        // resuming an old damping curve.
        _currentXAcceleration = 0;
        _currentYAcceleration = 0;
    }

    private void FixedUpdate()
    {
        Tick(WbtTree.GeneralFixedDeltaTime);
    }

    private void Tick(float deltaTime)
    {
        // Bounds are refreshed first so that rays start from the collider's current position.
        Raycaster.UpdateBounds(_pushBox.bounds);
        if (HorizontalDamp)
        {
            Velocity.x = Mathf.SmoothDamp(Velocity.x, 0, ref _currentXAcceleration, DampXTime);
        }

        if (VerticalDamp)
        {
            Velocity.y = Mathf.SmoothDamp(Velocity.y, 0, ref _currentYAcceleration, DampYTime);
        }

        Vector2 gravity = Physics2D.gravity * GravityScale;
        Velocity += gravity * deltaTime;
        Velocity = Vector2.ClampMagnitude(Velocity, MaxSpeed);
        var moveVec = Velocity * deltaTime;
        Raycaster.Raycast(ref moveVec);
        var oldPos = _rb.position;
        var newPos = oldPos + moveVec;
        var bounds = BattleLogic.Instance.CurrentStageBound;
        Utility.BoundedPosX(out var actualPosX, oldPos.x, newPos.x, _pushBox.size.x, bounds.size.x);
        newPos.x = actualPosX;
        _rb.MovePosition(newPos);
        

        HandleCollision();
    }

    protected virtual void HandleCollision()
    {
        if (Raycaster.ContactBottom && Velocity.y < 0)
        {
            var preVelocity = Velocity;
            Velocity.y = 0;
            // Listeners get the landing velocity, while Velocity itself already has y set to 0.
            OnGround?.Invoke(preVelocity);
        }

        if (Raycaster.ContactTop && Velocity.y > 0)
        {
            Velocity.y = 0;
        }

        if (Raycaster.ContactLeft && Velocity.x < 0)
        {
            Velocity.x = 0;
        }

        if (Raycaster.ContactRight && Velocity.x > 0)
        {
            Velocity.x = 0;
        }
    }
}
