// Stand-in for the Unity player's script lifecycle (Unity engine): the object registries, Awake / OnEnable / Start /
// FixedUpdate / Update / LateUpdate / OnDisable / OnDestroy found by name (private or public, cached per type),
// activation, deferred Destroy and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Behaviours join s_Behaviours when attached and move through flags: Wake sets awoken and
    /// calls Awake, Refresh keeps enableCalled in line with whether the behaviour is live, and
    /// RunStarts gives each live behaviour one Start, rerunning up to 100 passes so behaviours made
    /// live during a Start also start this frame. Method lookups are cached per type, name and
    /// parameter count, misses included, and every call logs and swallows its exception. Destroy
    /// and Invoke entries wait for a due time on Time.timeD. A destroyed GameObject's whole subtree
    /// is marked first, then disabled, given OnDestroy, detached and dropped from the registries.
    /// </summary>
    internal static class EngineLoop
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        private sealed class PendingDestroy
        {
            public Object target;
            public double time;
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
            public float rate;
        }

        // The instance method `name` with `paramCount` parameters, declared on the type or a base below
        // MonoBehaviour / ScriptableObject (most derived first); null when there is none.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            if (s_Methods.TryGetValue((type, name, paramCount), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject)
                && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_Methods[(type, name, paramCount)] = found;
            return found;
        }

        // Calls the parameterless method `name` if the object has one; an exception is logged and swallowed.
        internal static object Call(Object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return null;
            }
        }

        internal static void CallMessage(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 1);
            object[] args = { arg };
            if (m == null || (arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
            {
                m = FindMethod(target.GetType(), name, 0);
                args = null;
            }
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (result is IEnumerator routine && target.gameObject.activeInHierarchy)
                {
                    EngineCoroutines.Start(target, routine, name);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
        }

        internal static void Attached(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Add(mb);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroying || mb.destroyed)
            {
                return;
            }
            mb.awoken = true;
            Call(mb, "Awake");
            Refresh(mb);
        }

        // Calls OnEnable / OnDisable when the behaviour's live state (awoken, enabled, active in hierarchy, not being
        // destroyed) differs from what it was last told.
        internal static void Refresh(MonoBehaviour mb)
        {
            GameObject go = mb.gameObjectRef;
            bool live = mb.awoken && !mb.destroying && !mb.destroyed && mb.enabledFlag && go != null && !go.destroying
                && go.activeInHierarchy;
            if (live && !mb.enableCalled)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!live && mb.enableCalled)
            {
                mb.enableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (go.destroying || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.gameObjectRef == go)
                {
                    if (mb.awoken)
                    {
                        Refresh(mb);
                    }
                    else
                    {
                        Wake(mb);
                    }
                    if (!go.activeInHierarchy)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObjectRef.activeSelfFlag)
                {
                    Activate(child.gameObjectRef);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    EngineCoroutines.Stop(mb, co => true);
                    Refresh(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObjectRef.activeSelfFlag)
                {
                    Deactivate(child.gameObjectRef);
                }
            }
        }

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.started || !mb.enableCalled || mb.destroying || mb.destroyed)
                    {
                        continue;
                    }
                    any = true;
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine && mb && mb.gameObject.activeInHierarchy)
                    {
                        EngineCoroutines.Start(mb, routine, "Start");
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        // Calls FixedUpdate, Update or LateUpdate on every started, live behaviour that has it.
        internal static void RunUpdate(string name)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.started && mb.enableCalled && !mb.destroying && !mb.destroyed && FindMethod(mb.GetType(), name, 0) != null)
                {
                    Call(mb, name);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            if (FindMethod(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.timeD + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Invokes.Exists(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e) || Time.timeD + Time.Epsilon < e.time)
                {
                    continue;
                }
                if (e.rate < 0f)
                {
                    s_Invokes.Remove(e);
                }
                else
                {
                    e.time += Math.Max(e.rate, 1e-5f);
                }
                Call(e.owner, e.method);
            }
        }

        internal static void QueueDestroy(Object target, float t)
        {
            s_Destroys.Add(new PendingDestroy { target = target, time = t > 0f ? Time.timeD + t : double.MinValue });
        }

        internal static void RunDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<PendingDestroy> due = s_Destroys.FindAll(d => d.time <= Time.timeD + Time.Epsilon);
                if (due.Count == 0)
                {
                    return;
                }
                s_Destroys.RemoveAll(due.Contains);
                foreach (PendingDestroy d in due)
                {
                    DestroyNow(d.target);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (!target || target.destroying)
            {
                return;
            }
            switch (target)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                case ScriptableObject so:
                    so.destroying = true;
                    Call(so, "OnDisable");
                    Call(so, "OnDestroy");
                    so.destroyed = true;
                    break;
                default:
                    target.destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            var all = new List<GameObject>();
            CollectSubtree(root, all);
            foreach (GameObject go in all)
            {
                go.destroying = true;
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        CancelInvoke(mb, null);
                        EngineCoroutines.Stop(mb, co => true);
                        Refresh(mb);
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                {
                    c.destroying = true;
                    if (c is MonoBehaviour mb && mb.awoken)
                    {
                        Call(mb, "OnDestroy");
                    }
                    EngineDestroyHook(c);
                }
            }
            root.transform.AttachRaw(null);
            foreach (GameObject go in all)
            {
                GameObjects.Remove(go);
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb)
                    {
                        s_Behaviours.Remove(mb);
                    }
                }
            }
        }

        private static void DestroyComponent(Component c)
        {
            c.destroying = true;
            if (c is MonoBehaviour mb)
            {
                CancelInvoke(mb, null);
                EngineCoroutines.Stop(mb, co => true);
                Refresh(mb);
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
                s_Behaviours.Remove(mb);
            }
            EngineDestroyHook(c);
            c.gameObjectRef.components.Remove(c);
            c.destroyed = true;
        }

        private static void EngineDestroyHook(Component c)
        {
            try
            {
                c.OnEngineDestroy();
            }
            catch (Exception e)
            {
                Debug.LogException(e, c);
            }
        }

        private static void CollectSubtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectSubtree(child.gameObjectRef, list);
            }
        }

        // Swaps a GameObject's plain Transform for a RectTransform (AddComponent<RectTransform>, RequireComponent).
        internal static RectTransform MakeRectTransform(GameObject go)
        {
            Transform old = go.transform;
            if (old is RectTransform existing)
            {
                return existing;
            }
            var rt = new RectTransform { gameObjectRef = go, localRot = old.localRot, localScl = old.localScl };
            Transform parent = old.parentRef;
            if (parent != null)
            {
                parent.children[parent.children.IndexOf(old)] = rt;
                rt.parentRef = parent;
            }
            foreach (Transform child in old.children)
            {
                child.parentRef = rt;
                rt.children.Add(child);
            }
            rt.LocalPos = old.localPos;
            old.children.Clear();
            old.parentRef = null;
            old.destroyed = true;
            go.components[0] = rt;
            return rt;
        }

        internal static void Reset()
        {
            foreach (GameObject go in GameObjects.ToArray())
            {
                if (go && go.transform.parentRef == null)
                {
                    DestroyNow(go);
                }
            }
            GameObjects.Clear();
            s_Behaviours.Clear();
            s_Destroys.Clear();
            s_Invokes.Clear();
            EngineCoroutines.Clear();
        }
    }
}
