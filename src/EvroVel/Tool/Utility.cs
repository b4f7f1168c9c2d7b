using System.Collections.Generic;
using ALRARO.VeldaRia;
using UnityEngine;

namespace EvroVel.Tool
{
    /// <summary>
    /// General maths, transform and GameObject helpers shared by the game's scripts.
    /// </summary>
    public static class Utility
    {
        public static float Remap(float v, float from1, float to1, float from2, float to2)
        {
            return from2 + (v - from1) / (to1 - from1) * (to2 - from2);
        }

        public static float ClampRemap(float v, float from1, float to1, float from2, float to2)
        {
            return Remap(Mathf.Clamp(v, Mathf.Min(from1, to1), Mathf.Max(from1, to1)), from1, to1, from2, to2);
        }

        /// <summary>
        /// Only touches the object when its state changes.
        /// </summary>
        public static void SetActive(GameObject go, bool active)
        {
            if (go.activeSelf != active)
            {
                go.SetActive(active);
            }
        }

        /// <summary>
        /// A rotation about Z whose X axis points along dir.
        /// </summary>
        public static Quaternion XLookRotation2D(Vector2 dir)
        {
            return Quaternion.Euler(0, 0, Vec2ToAngle(dir));
        }

        public static Quaternion XLookRotation2D(Vector3 dir)
        {
            return XLookRotation2D((Vector2)dir);
        }

        /// <summary>
        /// Degrees, 0 pointing right, counter-clockwise.
        /// </summary>
        public static float Vec2ToAngle(this Vector2 v)
        {
            return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
        }

        public static Vector2 AngleToVec2(float deg)
        {
            float rad = deg * Mathf.Deg2Rad;
            return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
        }

        public static Vector2 RotateVec2(Vector2 v, float deg)
        {
            float rad = deg * Mathf.Deg2Rad;
            float cos = Mathf.Cos(rad), sin = Mathf.Sin(rad);
            return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }

        private static readonly List<RaycastHit2D> ParallelHits = new List<RaycastHit2D>();
        private static readonly RaycastHit2D[] RayBuffer = new RaycastHit2D[16];

        /// <summary>
        /// Casts the same ray from each origin and returns every hit, nearest first.
        /// </summary>
        public static List<RaycastHit2D> MultiParallelRaycastNonAlloc(List<Vector2> origins, Vector2 dir, float distance, int layerMask)
        {
            ParallelHits.Clear();
            foreach (var origin in origins)
            {
                int count = Physics2D.RaycastNonAlloc(origin, dir, RayBuffer, distance, layerMask);
                for (int i = 0; i < count; i++)
                {
                    ParallelHits.Add(RayBuffer[i]);
                }
            }
            ParallelHits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return ParallelHits;
        }

        /// <summary>
        /// Keeps a body of the given width inside a stage of the given width centred on x = 0.
        /// Returns whether the target had to be moved.
        /// </summary>
        public static bool BoundedPosX(out float newX, float curX, float targetX, float bodyWidth, float stageWidth)
        {
            float half = Mathf.Max(0, (stageWidth - bodyWidth) * 0.5f);
            newX = Mathf.Clamp(targetX, -half, half);
            return !Mathf.Approximately(newX, targetX);
        }

        /// <summary>
        /// Whether the actor stands inside the main camera's view; a positive margin shrinks the
        /// view, a negative one widens it.
        /// </summary>
        public static bool CheckIsInScreen(ActorComponentBase ac, float margin)
        {
            var cam = Camera.main;
            if (!cam || !ac)
            {
                return false;
            }
            Vector3 v = cam.WorldToViewportPoint(ac.transform.position);
            return v.x >= margin && v.x <= 1 - margin && v.y >= margin && v.y <= 1 - margin;
        }

        /// <summary>
        /// Shifts every character by the given amount; the save files are written shifted.
        /// </summary>
        public static string Caesar(string s, int shift)
        {
            var chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = (char)(chars[i] + shift);
            }
            return new string(chars);
        }

        public static void DebugLogError(string message)
        {
            Debug.LogError(message);
        }

        public static void EnableParticleSystem(ParticleSystem ps, bool on)
        {
            if (!ps)
            {
                return;
            }
            if (on && !ps.isPlaying)
            {
                ps.Play();
            }
            else if (!on && ps.isPlaying)
            {
                ps.Stop();
            }
        }

        public static void GetPointOnEllipse(out float x, out float y, Vector2 radii, float rad)
        {
            x = radii.x * Mathf.Cos(rad);
            y = radii.y * Mathf.Sin(rad);
        }

        public static Quaternion TransformQuaternion(Transform t, Quaternion local)
        {
            return t.rotation * local;
        }

        public static Quaternion InverseTransformQuaternion(Transform t, Quaternion world)
        {
            return Quaternion.Inverse(t.rotation) * world;
        }

        public static bool QuaternionEqual(Quaternion a, Quaternion b, float tolerance)
        {
            return Quaternion.Angle(a, b) <= tolerance;
        }

        public static bool V2Equal(Vector2 a, Vector2 b, float tolerance)
        {
            return (a - b).sqrMagnitude <= tolerance * tolerance;
        }

        /// <summary>
        /// Spreads the coin budget over the spawn tasks: an equal share each, the remainder one by one
        /// to randomly chosen tasks.
        /// </summary>
        public static void ApplyCoin(List<SpawnTask> tasks, int totalCoin)
        {
            if (tasks.Count == 0)
            {
                return;
            }
            int share = totalCoin / tasks.Count;
            foreach (var task in tasks)
            {
                task.Coin = share;
            }
            for (int rest = totalCoin - share * tasks.Count; rest > 0; rest--)
            {
                tasks[Random.Range(0, tasks.Count)].Coin++;
            }
        }

        /// <summary>
        /// A probability roll: true with the given chance (0..1).
        /// </summary>
        public static bool Check(this float probability)
        {
            return RandomUtil.Check(probability);
        }
    }
}
