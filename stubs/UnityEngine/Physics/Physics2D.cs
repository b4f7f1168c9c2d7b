// Stand-in for UnityEngine's Physics2D (Unity engine): queries computed against the live colliders, a simple body step and trigger messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static readonly List<Collider2D> Colliders = new List<Collider2D>();
        private static readonly Dictionary<Collider2D, int> ColliderIndex = new Dictionary<Collider2D, int>(ReferenceEqualityComparer.Instance);
        private static readonly List<Rigidbody2D> Bodies = new List<Rigidbody2D>();
        private static readonly List<Joint2D> Joints = new List<Joint2D>();
        private static readonly int[] IgnoredLayers = new int[32];
        private static readonly Shape2D[] ScratchShapes = { new Shape2D(), new Shape2D() };
        private static readonly List<RaycastHit2D> HitBuffer = new List<RaycastHit2D>();
        private static readonly List<Collider2D> ColliderBuffer = new List<Collider2D>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static SimulationMode2D simulationMode { get; set; } = SimulationMode2D.FixedUpdate;
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        // ---- layer collision matrix (used by trigger messages; queries use their own masks) ----

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                IgnoredLayers[layer1] |= 1 << layer2;
                IgnoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                IgnoredLayers[layer1] &= ~(1 << layer2);
                IgnoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return (IgnoredLayers[layer1] & (1 << layer2)) != 0;
        }

        // ---- raycasts ----

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            CollectRayHits(origin, direction, distance, layerMask, HitBuffer);
            RaycastHit2D first = HitBuffer.Count > 0 ? HitBuffer[0] : default;
            HitBuffer.Clear();
            return first;
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            CollectRayHits(origin, direction, distance, layerMask, HitBuffer);
            int n = Math.Min(HitBuffer.Count, results.Length);
            for (int i = 0; i < n; i++)
            {
                results[i] = HitBuffer[i];
            }
            HitBuffer.Clear();
            return n;
        }

        /// <summary>
        /// Unlike Unity's Raycast overloads, these take no minDepth or maxDepth, so hits are never
        /// filtered by depth; every collider that passes the layer and trigger checks is tested.
        /// </summary>
        private static void CollectRayHits(Vector2 origin, Vector2 direction, float distance, int layerMask, List<RaycastHit2D> into)
        {
            into.Clear();
            if (distance < 0f)
            {
                distance = float.PositiveInfinity;
            }
            float len = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y);
            float dx = len > 0f ? direction.x / len : 0f, dy = len > 0f ? direction.y / len : 0f;
            Shape2D s = Scratch(1);
            for (int i = 0; i < Colliders.Count; i++)
            {
                Collider2D c = Colliders[i];
                if (!PassesQuery(c, layerMask, queriesHitTriggers))
                {
                    continue;
                }
                c.BuildShape(s);
                float dist, nx, ny;
                bool hit;
                if (len == 0f)
                {
                    hit = s.ContainsPoint(origin.x, origin.y);
                    dist = 0f;
                    nx = ny = 0f;
                }
                else if (queriesStartInColliders)
                {
                    hit = s.Raycast(origin.x, origin.y, dx, dy, distance, out dist, out nx, out ny);
                }
                else
                {
                    hit = s.RaycastEdges(origin.x, origin.y, dx, dy, distance, out dist, out nx, out ny) && !s.ContainsPoint(origin.x, origin.y);
                }
                if (hit && c.IsLive())
                {
                    into.Add(new RaycastHit2D(c, new Vector2(origin.x + dx * dist, origin.y + dy * dist), new Vector2(nx, ny),
                        dist, Fraction(dist, distance)));
                }
            }
            SortByDistance(into);
        }

        // ---- shape casts ----

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            CollectBoxHits(origin, size, angle, direction, distance, layerMask, HitBuffer);
            RaycastHit2D first = HitBuffer.Count > 0 ? HitBuffer[0] : default;
            HitBuffer.Clear();
            return first;
        }

        private static void CollectBoxHits(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask, List<RaycastHit2D> into)
        {
            into.Clear();
            if (distance < 0f)
            {
                distance = float.PositiveInfinity;
            }
            float len = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y);
            float dx = len > 0f ? direction.x / len : 0f, dy = len > 0f ? direction.y / len : 0f;
            if (len == 0f)
            {
                distance = 0f;
            }
            Shape2D box = Scratch(0);
            box.SetBox(origin.x, origin.y, size.x, size.y, angle);
            Shape2D s = Scratch(1);
            for (int i = 0; i < Colliders.Count; i++)
            {
                Collider2D c = Colliders[i];
                if (!PassesQuery(c, layerMask, queriesHitTriggers))
                {
                    continue;
                }
                c.BuildShape(s);
                if (!box.Cast(s, dx, dy, distance, out float dist, out float px, out float py, out float nx, out float ny))
                {
                    continue;
                }
                if (dist == 0f && !queriesStartInColliders)
                {
                    continue;
                }
                if (c.IsLive())
                {
                    into.Add(new RaycastHit2D(c, new Vector2(px, py), new Vector2(nx, ny), dist, Fraction(dist, distance)));
                }
            }
            SortByDistance(into);
        }

        // ---- overlaps ----

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            CollectCircleOverlaps(point, radius, layerMask, ColliderBuffer);
            return CopyBuffer(results);
        }

        private static void CollectCircleOverlaps(Vector2 point, float radius, int layerMask, List<Collider2D> into)
        {
            into.Clear();
            Shape2D s = Scratch(1);
            for (int i = 0; i < Colliders.Count; i++)
            {
                Collider2D c = Colliders[i];
                if (!PassesQuery(c, layerMask, queriesHitTriggers))
                {
                    continue;
                }
                c.BuildShape(s);
                if (s.OverlapsCircle(point.x, point.y, radius) && c.IsLive())
                {
                    into.Add(c);
                }
            }
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            CollectBoxOverlaps(point, size, angle, layerMask, ColliderBuffer);
            return TakeBuffer();
        }

        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            CollectBoxOverlaps(point, size, angle, layerMask, ColliderBuffer);
            return CopyBuffer(results);
        }

        private static void CollectBoxOverlaps(Vector2 point, Vector2 size, float angle, int layerMask, List<Collider2D> into)
        {
            Shape2D box = Scratch(0);
            box.SetBox(point.x, point.y, size.x, size.y, angle);
            OverlapShape(box, null, layerMask, queriesHitTriggers, into);
        }

        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
        {
            ColliderBuffer.Clear();
            if (collider == null || !collider.IsLive())
            {
                return 0;
            }
            Shape2D shape = Scratch(0);
            collider.BuildShape(shape);
            int mask = contactFilter.useLayerMask ? (int)contactFilter.layerMask : AllLayers;
            OverlapShape(shape, collider, mask, contactFilter.useTriggers, ColliderBuffer);
            return CopyBuffer(results);
        }

        private static void OverlapShape(Shape2D shape, Collider2D self, int layerMask, bool hitTriggers, List<Collider2D> into)
        {
            into.Clear();
            Shape2D s = Scratch(1);
            for (int i = 0; i < Colliders.Count; i++)
            {
                Collider2D c = Colliders[i];
                if (ReferenceEquals(c, self) || !PassesQuery(c, layerMask, hitTriggers))
                {
                    continue;
                }
                c.BuildShape(s);
                if (shape.Overlaps(s) && c.IsLive())
                {
                    into.Add(c);
                }
            }
        }

        // ---- simulation ----

        public static bool Simulate(float step)
        {
            if (step <= 0f)
            {
                return false;
            }
            Prune();
            for (int i = 0; i < Joints.Count; i++)
            {
                if (Joints[i].IsLive())
                {
                    Joints[i].ApplyForces(step);
                }
            }
            Vector2 g = gravity;
            for (int i = 0; i < Bodies.Count; i++)
            {
                Rigidbody2D rb = Bodies[i];
                if (rb != null && rb.IsLive())
                {
                    rb.Step(step, g);
                }
            }
            TriggerContacts.Update();
            return true;
        }

        private static void OnAfterFixedUpdate()
        {
            // Only FixedUpdate mode steps the world here; Unity's Update mode steps it once per
            // frame, but nothing in this stub steps it automatically in that mode, so it behaves
            // like Script mode.
            if (simulationMode == SimulationMode2D.FixedUpdate)
            {
                Simulate(Time.fixedDeltaTime);
            }
        }

        // ---- registry ----

        internal static void Register(Collider2D c)
        {
            if (!ColliderIndex.ContainsKey(c))
            {
                ColliderIndex[c] = Colliders.Count;
                Colliders.Add(c);
            }
            Hook();
        }

        internal static void Unregister(Collider2D c)
        {
            if (!ColliderIndex.TryGetValue(c, out int index))
            {
                return;
            }
            int last = Colliders.Count - 1;
            Collider2D moved = Colliders[last];
            Colliders[index] = moved;
            ColliderIndex[moved] = index;
            Colliders.RemoveAt(last);
            ColliderIndex.Remove(c);
        }

        internal static void Register(Rigidbody2D rb)
        {
            if (Bodies.FindIndex(b => ReferenceEquals(b, rb)) < 0)
            {
                Bodies.Add(rb);
            }
            Hook();
        }

        internal static void Unregister(Rigidbody2D rb)
        {
            Bodies.RemoveAll(b => ReferenceEquals(b, rb));
        }

        internal static void Register(Joint2D j)
        {
            if (Joints.FindIndex(x => ReferenceEquals(x, j)) < 0)
            {
                Joints.Add(j);
            }
            Hook();
        }

        internal static void Unregister(Joint2D j)
        {
            Joints.RemoveAll(x => ReferenceEquals(x, j));
        }

        internal static IReadOnlyList<Collider2D> AllColliders => Colliders;

        internal static Shape2D Scratch(int i)
        {
            return ScratchShapes[i];
        }

        // Subscribes to the engine's fixed step; removing first keeps it to one subscription, also after an engine reset.
        private static void Hook()
        {
            Engine.AfterFixedUpdate -= OnAfterFixedUpdate;
            Engine.AfterFixedUpdate += OnAfterFixedUpdate;
        }

        // Drops objects destroyed without passing through OnEngineDestroy (e.g. by an engine reset).
        private static void Prune()
        {
            for (int i = Colliders.Count - 1; i >= 0; i--)
            {
                if (Colliders[i] == null)
                {
                    Unregister(Colliders[i]);
                }
            }
            Bodies.RemoveAll(b => b == null);
            Joints.RemoveAll(j => j == null);
        }

        private static bool PassesQuery(Collider2D c, int layerMask, bool hitTriggers)
        {
            if (c == null || !c.IsEnabledAndActive())
            {
                return false;
            }
            if (!hitTriggers && c.isTrigger)
            {
                return false;
            }
            return (layerMask & (1 << c.gameObject.layer)) != 0;
        }

        private static float Fraction(float dist, float maxDist)
        {
            return float.IsInfinity(maxDist) || maxDist <= 0f ? 0f : dist / maxDist;
        }

        // Insertion sort: stable, so equal distances keep registration order.
        private static void SortByDistance(List<RaycastHit2D> hits)
        {
            for (int i = 1; i < hits.Count; i++)
            {
                RaycastHit2D h = hits[i];
                int j = i - 1;
                while (j >= 0 && hits[j].distance > h.distance)
                {
                    hits[j + 1] = hits[j];
                    j--;
                }
                hits[j + 1] = h;
            }
        }

        private static Collider2D[] TakeBuffer()
        {
            Collider2D[] result = ColliderBuffer.ToArray();
            ColliderBuffer.Clear();
            return result;
        }

        private static int CopyBuffer(Collider2D[] results)
        {
            int n = Math.Min(ColliderBuffer.Count, results.Length);
            for (int i = 0; i < n; i++)
            {
                results[i] = ColliderBuffer[i];
            }
            ColliderBuffer.Clear();
            return n;
        }

        // OnTriggerEnter2D / Stay2D / Exit2D for overlapping pairs where one collider is a trigger and one has a simulated body,
        // sent to the MonoBehaviours (enabled or not) of each collider's object and of its body's object when that differs.
        private static class TriggerContacts
        {
            private static Dictionary<Pair, int> _previous = new Dictionary<Pair, int>();
            private static Dictionary<Pair, int> _current = new Dictionary<Pair, int>();
            private static List<Pair> _previousOrder = new List<Pair>();
            private static List<Pair> _currentOrder = new List<Pair>();
            private static readonly List<Collider2D> Live = new List<Collider2D>();
            private static readonly List<Shape2D> Shapes = new List<Shape2D>();
            private static readonly List<Rigidbody2D> LiveBodies = new List<Rigidbody2D>();
            private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
            private static int[] _sorted = new int[0];

            internal static void Update()
            {
                Collect();
                FindPairs();
                foreach (Pair p in _currentOrder)
                {
                    Send(p, _previous.ContainsKey(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                }
                foreach (Pair p in _previousOrder)
                {
                    if (!_current.ContainsKey(p))
                    {
                        Send(p, "OnTriggerExit2D");
                    }
                }
                (_previous, _current) = (_current, _previous);
                (_previousOrder, _currentOrder) = (_currentOrder, _previousOrder);
                _current.Clear();
                _currentOrder.Clear();
            }

            private static void Collect()
            {
                Live.Clear();
                LiveBodies.Clear();
                foreach (Collider2D c in Colliders)
                {
                    if (c == null || !c.IsLive())
                    {
                        continue;
                    }
                    if (Shapes.Count <= Live.Count)
                    {
                        Shapes.Add(new Shape2D());
                    }
                    c.BuildShape(Shapes[Live.Count]);
                    Live.Add(c);
                    LiveBodies.Add(c.attachedRigidbody);
                }
                if (_sorted.Length < Live.Count)
                {
                    _sorted = new int[Live.Count * 2];
                }
                for (int i = 0; i < Live.Count; i++)
                {
                    _sorted[i] = i;
                }
                Array.Sort(_sorted, 0, Live.Count, Comparer<int>.Create((a, b) =>
                {
                    int cmp = Shapes[a].MinX.CompareTo(Shapes[b].MinX);
                    return cmp != 0 ? cmp : a.CompareTo(b);
                }));
            }

            private static void FindPairs()
            {
                int n = Live.Count;
                for (int i = 0; i < n; i++)
                {
                    int a = _sorted[i];
                    Shape2D sa = Shapes[a];
                    if (sa.IsEmpty)
                    {
                        continue;
                    }
                    for (int j = i + 1; j < n; j++)
                    {
                        int b = _sorted[j];
                        Shape2D sb = Shapes[b];
                        if (sb.MinX > sa.MaxX)
                        {
                            break;
                        }
                        Collider2D ca = Live[a], cb = Live[b];
                        if (!ca.isTrigger && !cb.isTrigger)
                        {
                            continue;
                        }
                        Rigidbody2D ra = LiveBodies[a], rb = LiveBodies[b];
                        if ((ra == null && rb == null) || (ra != null && ReferenceEquals(ra, rb)))
                        {
                            continue;
                        }
                        if (GetIgnoreLayerCollision(ca.gameObject.layer, cb.gameObject.layer) || !sa.Overlaps(sb))
                        {
                            continue;
                        }
                        Pair p = new Pair(ca, cb);
                        if (!_current.ContainsKey(p))
                        {
                            _current[p] = 0;
                            _currentOrder.Add(p);
                        }
                    }
                }
            }

            private static void Send(Pair p, string message)
            {
                if (p.A == null || p.B == null)
                {
                    return;
                }
                SendTo(p.A, p.B, message);
                SendTo(p.B, p.A, message);
            }

            private static void SendTo(Collider2D self, Collider2D other, string message)
            {
                if (self == null || other == null)
                {
                    return;
                }
                GameObject go = self.gameObject;
                Invoke(go, other, message);
                Rigidbody2D rb = self.attachedRigidbody;
                if (rb != null && !ReferenceEquals(rb.gameObject, go))
                {
                    Invoke(rb.gameObject, other, message);
                }
            }

            private static void Invoke(GameObject go, Collider2D other, string message)
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (mb == null || other == null)
                    {
                        continue;
                    }
                    MethodInfo m = Find(mb.GetType(), message);
                    if (m == null)
                    {
                        continue;
                    }
                    try
                    {
                        m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { other } : null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                }
            }

            private static MethodInfo Find(Type type, string name)
            {
                if (Methods.TryGetValue((type, name), out MethodInfo found))
                {
                    return found;
                }
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(flags))
                    {
                        if (m.Name != name)
                        {
                            continue;
                        }
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Collider2D))))
                        {
                            found = m;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                Methods[(type, name)] = found;
                return found;
            }

            private readonly struct Pair : IEquatable<Pair>
            {
                internal readonly Collider2D A;
                internal readonly Collider2D B;

                internal Pair(Collider2D a, Collider2D b)
                {
                    A = a;
                    B = b;
                }

                public bool Equals(Pair o)
                {
                    return (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));
                }

                public override bool Equals(object obj)
                {
                    return obj is Pair p && Equals(p);
                }

                public override int GetHashCode()
                {
                    return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
                }
            }
        }
    }
}
