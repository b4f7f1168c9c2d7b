using UnityEngine;

/// <summary>
/// Ballistics for projectiles and jumps under constant gravity (magnitudes, gravity pointing down).
/// </summary>
public static class Kinematic
{
    /// <summary>
    /// The two launch angles (degrees, 0 pointing right) at which a shot of the given speed passes
    /// through delta: low is the flatter one. False when the target is out of reach.
    /// </summary>
    public static bool AngleRequiredToHit2D(Vector2 delta, float speed, float gravity, out float low, out float high)
    {
        float x = Mathf.Abs(delta.x), y = delta.y, v2 = speed * speed;
        float root = v2 * v2 - gravity * (gravity * x * x + 2 * y * v2);
        if (root < 0 || speed <= 0)
        {
            low = high = 0;
            return false;
        }
        float sqrt = Mathf.Sqrt(root);
        low = Mathf.Atan2(v2 - sqrt, gravity * x) * Mathf.Rad2Deg;
        high = Mathf.Atan2(v2 + sqrt, gravity * x) * Mathf.Rad2Deg;
        if (delta.x < 0)
        {
            low = 180 - low;
            high = 180 - high;
        }
        return true;
    }

    /// <summary>
    /// The upward speed that reaches the given height.
    /// </summary>
    public static float JumpVelocityY(float height, float gravity)
    {
        return Mathf.Sqrt(2 * gravity * height);
    }

    public static float JumpVelocityY(float height)
    {
        return JumpVelocityY(height, Mathf.Abs(Physics2D.gravity.y));
    }

    /// <summary>
    /// The horizontal speed that lands a jump of the given upward speed on the displacement, rising
    /// under gravityUp and falling under gravityDown; NaN when the jump's apex is below the target.
    /// </summary>
    public static Vector3 JumpVelocityXZ(Vector3 displacement, float velocityY, float gravityUp, float gravityDown)
    {
        float timeUp = velocityY / gravityUp;
        float apex = velocityY * velocityY / (2 * gravityUp);
        float timeDown = Mathf.Sqrt(2 * (apex - displacement.y) / gravityDown);
        float time = timeUp + timeDown;
        return new Vector3(displacement.x / time, velocityY, displacement.z / time);
    }
}
