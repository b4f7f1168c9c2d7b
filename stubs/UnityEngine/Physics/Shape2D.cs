// Stand-in helper for UnityEngine's 2D physics (Unity engine): world-space polygon shapes and the exact tests the queries need.
using System;

namespace UnityEngine
{
    // One or more closed paths of world points (a box is one path of 4 points). Paths may be concave.
    internal sealed class Shape2D
    {
        private const float Eps = 1e-6f;

        internal float[] X = new float[16];
        internal float[] Y = new float[16];
        internal int Count;
        internal int[] PathStart = new int[4];
        internal int[] PathLen = new int[4];
        internal int PathCount;
        internal float MinX, MinY, MaxX, MaxY;
        private int _openStart = -1;

        internal bool IsEmpty => Count == 0;

        internal void Clear()
        {
            Count = 0;
            PathCount = 0;
            MinX = MinY = float.PositiveInfinity;
            MaxX = MaxY = float.NegativeInfinity;
            _openStart = -1;
        }

        internal void BeginPath()
        {
            _openStart = Count;
        }

        internal void Add(float x, float y)
        {
            if (Count == X.Length)
            {
                Array.Resize(ref X, Count * 2);
                Array.Resize(ref Y, Count * 2);
            }
            X[Count] = x;
            Y[Count] = y;
            Count++;
            if (x < MinX) MinX = x;
            if (x > MaxX) MaxX = x;
            if (y < MinY) MinY = y;
            if (y > MaxY) MaxY = y;
        }

        internal void EndPath()
        {
            int len = Count - _openStart;
            if (len > 0)
            {
                if (PathCount == PathStart.Length)
                {
                    Array.Resize(ref PathStart, PathCount * 2);
                    Array.Resize(ref PathLen, PathCount * 2);
                }
                PathStart[PathCount] = _openStart;
                PathLen[PathCount] = len;
                PathCount++;
            }
            _openStart = -1;
        }

        internal void SetBox(float cx, float cy, float sx, float sy, float angleDeg)
        {
            Clear();
            float hx = Math.Abs(sx) * 0.5f, hy = Math.Abs(sy) * 0.5f;
            float rad = angleDeg * (MathF.PI / 180f);
            float c = MathF.Cos(rad), s = MathF.Sin(rad);
            BeginPath();
            AddRotated(cx, cy, -hx, -hy, c, s);
            AddRotated(cx, cy, hx, -hy, c, s);
            AddRotated(cx, cy, hx, hy, c, s);
            AddRotated(cx, cy, -hx, hy, c, s);
            EndPath();
        }

        private void AddRotated(float cx, float cy, float lx, float ly, float c, float s)
        {
            Add(cx + lx * c - ly * s, cy + lx * s + ly * c);
        }

        internal bool BoundsOverlap(Shape2D o)
        {
            return MinX <= o.MaxX && o.MinX <= MaxX && MinY <= o.MaxY && o.MinY <= MaxY;
        }

        internal bool ContainsPoint(float px, float py)
        {
            if (Count == 0 || px < MinX || px > MaxX || py < MinY || py > MaxY)
            {
                return false;
            }
            for (int p = 0; p < PathCount; p++)
            {
                int start = PathStart[p], len = PathLen[p];
                if (len < 3)
                {
                    continue;
                }
                bool inside = false;
                for (int i = 0, j = len - 1; i < len; j = i++)
                {
                    float xi = X[start + i], yi = Y[start + i], xj = X[start + j], yj = Y[start + j];
                    if ((yi > py) != (yj > py) && px < (xj - xi) * (py - yi) / (yj - yi) + xi)
                    {
                        inside = !inside;
                    }
                }
                if (inside || OnBoundary(p, px, py))
                {
                    return true;
                }
            }
            return false;
        }

        private bool OnBoundary(int p, float px, float py)
        {
            int start = PathStart[p], len = PathLen[p];
            for (int i = 0; i < len; i++)
            {
                int a = start + i, b = start + (i + 1) % len;
                if (SegmentDistSq(px, py, X[a], Y[a], X[b], Y[b]) <= Eps * Eps)
                {
                    return true;
                }
            }
            return false;
        }

        internal bool OverlapsCircle(float cx, float cy, float r)
        {
            if (Count == 0 || cx + r < MinX || cx - r > MaxX || cy + r < MinY || cy - r > MaxY)
            {
                return false;
            }
            if (ContainsPoint(cx, cy))
            {
                return true;
            }
            float r2 = r * r;
            for (int p = 0; p < PathCount; p++)
            {
                int start = PathStart[p], len = PathLen[p];
                for (int i = 0; i < len; i++)
                {
                    int a = start + i, b = start + (i + 1) % len;
                    if (SegmentDistSq(cx, cy, X[a], Y[a], X[b], Y[b]) <= r2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal bool Overlaps(Shape2D o)
        {
            if (Count == 0 || o.Count == 0 || !BoundsOverlap(o))
            {
                return false;
            }
            for (int p = 0; p < PathCount; p++)
            {
                int s1 = PathStart[p], l1 = PathLen[p];
                for (int i = 0; i < l1; i++)
                {
                    int a = s1 + i, b = s1 + (i + 1) % l1;
                    for (int q = 0; q < o.PathCount; q++)
                    {
                        int s2 = o.PathStart[q], l2 = o.PathLen[q];
                        for (int j = 0; j < l2; j++)
                        {
                            int c = s2 + j, d = s2 + (j + 1) % l2;
                            if (SegmentsIntersect(X[a], Y[a], X[b], Y[b], o.X[c], o.Y[c], o.X[d], o.Y[d]))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            for (int p = 0; p < PathCount; p++)
            {
                if (o.ContainsPoint(X[PathStart[p]], Y[PathStart[p]]))
                {
                    return true;
                }
            }
            for (int q = 0; q < o.PathCount; q++)
            {
                if (ContainsPoint(o.X[o.PathStart[q]], o.Y[o.PathStart[q]]))
                {
                    return true;
                }
            }
            return false;
        }

        // Ray (unit direction) against this shape. A ray that starts inside hits at distance 0 with the normal
        // opposite to the direction, as Unity reports it.
        internal bool Raycast(float ox, float oy, float dx, float dy, float maxDist, out float dist, out float nx, out float ny)
        {
            if (ContainsPoint(ox, oy))
            {
                dist = 0f;
                nx = -dx;
                ny = -dy;
                return true;
            }
            return RaycastEdges(ox, oy, dx, dy, maxDist, out dist, out nx, out ny);
        }

        internal bool RaycastEdges(float ox, float oy, float dx, float dy, float maxDist, out float dist, out float nx, out float ny)
        {
            dist = float.PositiveInfinity;
            nx = ny = 0f;
            bool hit = false;
            if (Count == 0)
            {
                return false;
            }
            if (!RayMayHitBox(ox, oy, dx, dy, maxDist))
            {
                return false;
            }
            for (int p = 0; p < PathCount; p++)
            {
                int start = PathStart[p], len = PathLen[p];
                if (len < 2)
                {
                    continue;
                }
                for (int i = 0; i < len; i++)
                {
                    int a = start + i, b = start + (i + 1) % len;
                    if (len == 2 && i == 1)
                    {
                        break;
                    }
                    float ex = X[b] - X[a], ey = Y[b] - Y[a];
                    float denom = dx * ey - dy * ex;
                    if (Math.Abs(denom) < 1e-12f)
                    {
                        continue;
                    }
                    float wx = X[a] - ox, wy = Y[a] - oy;
                    float s = (wx * ey - wy * ex) / denom;
                    float u = (wx * dy - wy * dx) / denom;
                    if (s < 0f || s > maxDist || u < -Eps || u > 1f + Eps || s >= dist)
                    {
                        continue;
                    }
                    dist = s;
                    float l = MathF.Sqrt(ex * ex + ey * ey);
                    nx = ey / l;
                    ny = -ex / l;
                    if (nx * dx + ny * dy > 0f)
                    {
                        nx = -nx;
                        ny = -ny;
                    }
                    hit = true;
                }
            }
            return hit;
        }

        private bool RayMayHitBox(float ox, float oy, float dx, float dy, float maxDist)
        {
            float tmin = 0f, tmax = maxDist;
            if (!Slab(ox, dx, MinX, MaxX, ref tmin, ref tmax))
            {
                return false;
            }
            return Slab(oy, dy, MinY, MaxY, ref tmin, ref tmax);
        }

        private static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
        {
            const float pad = 1e-4f;
            if (Math.Abs(d) < 1e-12f)
            {
                return o >= min - pad && o <= max + pad;
            }
            float t1 = (min - pad - o) / d, t2 = (max + pad - o) / d;
            if (t1 > t2)
            {
                (t1, t2) = (t2, t1);
            }
            if (t1 > tmin) tmin = t1;
            if (t2 < tmax) tmax = t2;
            return tmin <= tmax;
        }

        // Sweeps this shape along the unit direction and finds the first contact with the other shape.
        internal bool Cast(Shape2D o, float dx, float dy, float maxDist, out float dist, out float px, out float py, out float nx, out float ny)
        {
            dist = float.PositiveInfinity;
            px = py = nx = ny = 0f;
            if (Count == 0 || o.Count == 0)
            {
                return false;
            }
            float ex = dx * maxDist, ey = dy * maxDist;
            if (float.IsInfinity(maxDist))
            {
                ex = ey = 0f;
            }
            if (!float.IsInfinity(maxDist) && (Math.Min(MinX, MinX + ex) > o.MaxX || Math.Max(MaxX, MaxX + ex) < o.MinX
                || Math.Min(MinY, MinY + ey) > o.MaxY || Math.Max(MaxY, MaxY + ey) < o.MinY))
            {
                return false;
            }
            if (Overlaps(o))
            {
                dist = 0f;
                // When the shapes already overlap, the hit comes at distance 0 with a point that
                // is only this shape's box centre clamped into the other shape's box, whereas
                // Unity computes an actual contact point.
                px = Math.Clamp((MinX + MaxX) * 0.5f, o.MinX, o.MaxX);
                py = Math.Clamp((MinY + MaxY) * 0.5f, o.MinY, o.MaxY);
                nx = -dx;
                ny = -dy;
                return true;
            }
            bool hit = false;
            for (int i = 0; i < Count; i++)
            {
                if (o.RaycastEdges(X[i], Y[i], dx, dy, maxDist, out float t, out float hnx, out float hny) && t < dist)
                {
                    dist = t;
                    px = X[i] + dx * t;
                    py = Y[i] + dy * t;
                    nx = hnx;
                    ny = hny;
                    hit = true;
                }
            }
            for (int i = 0; i < o.Count; i++)
            {
                if (RaycastEdges(o.X[i], o.Y[i], -dx, -dy, maxDist, out float t, out float hnx, out float hny) && t < dist)
                {
                    dist = t;
                    px = o.X[i];
                    py = o.Y[i];
                    nx = -hnx;
                    ny = -hny;
                    hit = true;
                }
            }
            return hit;
        }

        internal static float SegmentDistSq(float px, float py, float ax, float ay, float bx, float by)
        {
            float ex = bx - ax, ey = by - ay;
            float l2 = ex * ex + ey * ey;
            float t = l2 > 0f ? ((px - ax) * ex + (py - ay) * ey) / l2 : 0f;
            t = Math.Clamp(t, 0f, 1f);
            float qx = ax + ex * t - px, qy = ay + ey * t - py;
            return qx * qx + qy * qy;
        }

        private static bool SegmentsIntersect(float ax, float ay, float bx, float by, float cx, float cy, float dx, float dy)
        {
            float d1 = Cross(cx, cy, dx, dy, ax, ay);
            float d2 = Cross(cx, cy, dx, dy, bx, by);
            float d3 = Cross(ax, ay, bx, by, cx, cy);
            float d4 = Cross(ax, ay, bx, by, dx, dy);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
            {
                return true;
            }
            return (d1 == 0 && OnSegment(cx, cy, dx, dy, ax, ay)) || (d2 == 0 && OnSegment(cx, cy, dx, dy, bx, by))
                || (d3 == 0 && OnSegment(ax, ay, bx, by, cx, cy)) || (d4 == 0 && OnSegment(ax, ay, bx, by, dx, dy));
        }

        private static float Cross(float ax, float ay, float bx, float by, float px, float py)
        {
            return (bx - ax) * (py - ay) - (by - ay) * (px - ax);
        }

        private static bool OnSegment(float ax, float ay, float bx, float by, float px, float py)
        {
            return Math.Min(ax, bx) <= px && px <= Math.Max(ax, bx) && Math.Min(ay, by) <= py && py <= Math.Max(ay, by);
        }
    }
}
