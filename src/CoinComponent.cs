/*
 * Holds a coin's value and state plus its motion data; Reset zeroes velocity, time and bounces but
 * leaves State and Value untouched.
 */
using UnityEngine;

public class CoinComponent : MonoBehaviour
{
    public ExpItemState State;
    public int Value;

    public Vector2 Velocity { get; set; }
    public float ElapsedTime { get; set; }
    public int BounceCount { get; set; }

    public void Reset()
    {
        Velocity = Vector2.zero;
        ElapsedTime = 0f;
        BounceCount = 0;
    }
}
