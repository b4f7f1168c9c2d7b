/*
 * Slows the actor each physics step with drag that grows with the square of each velocity
 * component while keeping its direction; skipped while movement updates position manually.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class ActorComponentDrag : MonoBehaviour
{
    public float DragScaleX;
    public float DragScaleY;
    private ActorComponentMovement _acMovement;
    private ActorComponentBase _acBase;

    private void Awake()
    {
        TryGetComponent(out _acBase);
        TryGetComponent(out _acMovement);
    }

    private void FixedUpdate()
    {
        if (_acMovement.IsManuallyUpdatePosition) return;
        ApplyDrag();
    }

    private void ApplyDrag()
    {
        var vel = _acMovement.Velocity;
        var deltaTime = _acBase.LocalDeltaTime;

        var vx = DragScaleX * vel.x * vel.x;
        var vy = DragScaleY * vel.y * vel.y;
        // With velocity (10, 0), DragScaleX 0.1 and a 0.02 step, speed drops from 10 to 9.8; the
        // clamp stops drag from reversing motion.
        var newSpeed = new Vector2(vx, vy) * deltaTime;
        var speed = Mathf.Clamp(vel.magnitude - newSpeed.magnitude, 0, vel.magnitude);
        var newVel = vel.normalized * speed;
        _acMovement.SetVelocity(newVel);
    }
}
