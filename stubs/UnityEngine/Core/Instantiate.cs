// Stand-in for Unity's serialization as Instantiate uses it (Unity engine): which fields are copied (all fields of
// stand-in types; public and [SerializeField] fields of serializable types for the game's own types), deep copies
// of [Serializable] classes, lists and arrays, and object references inside the cloned tree pointed at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Decides which fields a clone or JSON copy covers and what a null serialized field becomes,
    /// and EngineCloner uses this to copy a plain Object, or a GameObject with all its children and
    /// components, in two passes. The first pass builds empty shells and records each source object
    /// against its clone in a map. The second pass copies fields, sending references inside the
    /// tree to their clones through that map. Field lists and the answers from IsPlain are cached
    /// per type in static dictionaries that are not locked.
    /// </summary>
    internal static class EngineSerialization
    {
        private static readonly Assembly s_StubAssembly = typeof(Object).Assembly;
        private static readonly HashSet<Type> s_CoreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform),
            typeof(ScriptableObject), typeof(GameObject)
        };
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();

        internal static bool IsStubType(Type t) => t.Assembly == s_StubAssembly;

        private static bool IsSystemType(Type t)
        {
            return t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

        private static bool IsDelegateOrDelegates(Type t)
        {
            Type e = t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : t;
            return typeof(Delegate).IsAssignableFrom(e);
        }

        // A [Serializable] class or struct of the game or the stand-ins (not a .NET library type).
        internal static bool IsSerializableCustom(Type t)
        {
            return !t.IsAbstract && !t.IsInterface && !IsSystemType(t) && !typeof(Object).IsAssignableFrom(t)
                && (t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && IsStubType(t)));
        }

        // Unity's rule for the type of a serialized field.
        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            Type e = ElementType(t);
            if (e != null)
            {
                return (!t.IsArray || t.GetArrayRank() == 1) && ElementType(e) == null && IsSerializableType(e);
            }
            return IsSerializableCustom(t);
        }

        // The fields Instantiate copies (and JsonUtility writes), base class fields first; the core engine types'
        // own bookkeeping is never part of it.
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !s_CoreTypes.Contains(t); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || IsDelegateOrDelegates(f.FieldType))
                    {
                        continue;
                    }
                    if (IsStubType(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
                        && IsSerializableType(f.FieldType)))
                    {
                        list.Add(f);
                    }
                }
            }
            cached = list.ToArray();
            s_Fields[type] = cached;
            return cached;
        }

        // A struct with no references inside: copying the value is a deep copy.
        internal static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum)
            {
                return true;
            }
            if (!t.IsValueType)
            {
                return false;
            }
            if (s_Plain.TryGetValue(t, out bool plain))
            {
                return plain;
            }
            s_Plain[t] = false;
            plain = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                plain &= IsPlain(f.FieldType);
            }
            s_Plain[t] = plain;
            return plain;
        }

        internal static object CreateInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // What Unity's serializer gives a serialized field that holds null: "" for strings, empty lists and arrays,
        // a new instance of a serializable class (up to Unity's depth limit).
        internal static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (depth > 7)
            {
                return null;
            }
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (IsList(t))
            {
                return Activator.CreateInstance(t);
            }
            if (!t.IsValueType && IsSerializableCustom(t))
            {
                return CreateInstance(t);
            }
            return null;
        }
    }

    internal static class EngineCloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            switch (original)
            {
                case GameObject go:
                    return CloneTree(go, parent, worldStays, pos, rot, map);
                case Component c:
                    CloneTree(c.gameObject, parent, worldStays, pos, rot, map);
                    return (Object)map[c];
                default:
                    var copy = (Object)EngineSerialization.CreateInstance(original.GetType());
                    map[original] = copy;
                    CopyFields(original, copy, map, 0);
                    copy.name = original.name + "(Clone)";
                    copy.hideFlags = original.hideFlags;
                    if (copy is ScriptableObject)
                    {
                        EngineLoop.Call(copy, "Awake");
                        EngineLoop.Call(copy, "OnEnable");
                    }
                    return copy;
            }
        }

        private static GameObject CloneTree(GameObject src, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot,
            Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CreateShell(src, pairs, map);
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                if (p.Key is Transform st)
                {
                    var dt = (Transform)p.Value;
                    dt.localPos = st.localPos;
                    dt.localRot = st.localRot;
                    dt.localScl = st.localScl;
                }
                CopyFields(p.Key, p.Value, map, 0);
            }
            root.name = src.name + "(Clone)";
            Transform rt = root.transform;
            Transform srcT = src.transform;
            Vector3 worldPos = pos ?? srcT.position;
            Quaternion worldRot = rot ?? srcT.rotation;
            if (parent != null)
            {
                Vector3 worldScale = srcT.lossyScale;
                rt.AttachRaw(parent);
                if (pos.HasValue || worldStays)
                {
                    rt.rotation = worldRot;
                    rt.position = worldPos;
                    if (!pos.HasValue)
                    {
                        rt.localScl = Transform.Divide(worldScale, parent.lossyScale);
                    }
                }
            }
            else
            {
                rt.localRot = worldRot;
                rt.LocalPos = worldPos;
            }
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                if (!(p.Value is Transform))
                {
                    try
                    {
                        p.Value.OnEngineAttach();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e, p.Value);
                    }
                }
            }
            if (root.activeInHierarchy)
            {
                EngineLoop.Activate(root);
            }
            return root;
        }

        // The clone's objects and components, linked but with no fields copied and no callbacks run.
        private static GameObject CreateShell(GameObject src, List<KeyValuePair<Component, Component>> pairs, Dictionary<object, object> map)
        {
            var d = new GameObject(src.name, src.transform is RectTransform)
            {
                activeSelfFlag = src.activeSelfFlag,
                layer = src.layer,
                tag = src.tag,
                hideFlags = src.hideFlags,
                isStatic = src.isStatic
            };
            map[src] = d;
            map[src.transform] = d.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, d.transform));
            foreach (Component c in src.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var k = (Component)EngineSerialization.CreateInstance(c.GetType());
                k.gameObjectRef = d;
                if (c is Behaviour b)
                {
                    ((Behaviour)k).enabledFlag = b.enabledFlag;
                }
                k.hideFlags = c.hideFlags;
                d.components.Add(k);
                EngineLoop.Attached(k);
                map[c] = k;
                pairs.Add(new KeyValuePair<Component, Component>(c, k));
            }
            foreach (Transform child in src.transform.children)
            {
                CreateShell(child.gameObjectRef, pairs, map).transform.AttachRaw(d.transform);
            }
            return d;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in EngineSerialization.Fields(src.GetType()))
            {
                bool unityRules = !EngineSerialization.IsStubType(f.DeclaringType);
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, unityRules, map, depth));
            }
        }

        private static object CopyValue(object v, Type declared, bool unityRules, Dictionary<object, object> map, int depth)
        {
            if (v == null)
            {
                return unityRules ? EngineSerialization.DefaultFor(declared, depth) : null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (v is string || v is Delegate || EngineSerialization.IsPlain(t))
            {
                return v;
            }
            // A class instance that was already copied is reused, so two fields that share one
            // [Serializable] object, or a cycle of them, still share it in the clone. Unity's
            // serializer stores such classes inline by value, so its clone gets separate copies.
            if (!t.IsValueType && map.TryGetValue(v, out object seen))
            {
                return seen;
            }
            if (t.IsArray)
            {
                var a = (Array)v;
                if (a.Rank != 1)
                {
                    return a.Clone();
                }
                Type e = t.GetElementType();
                Array copy = Array.CreateInstance(e, a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(CopyValue(a.GetValue(i), e, unityRules, map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType)
            {
                Type def = t.GetGenericTypeDefinition();
                if (def == typeof(List<>))
                {
                    Type e = t.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(t);
                    map[v] = list;
                    foreach (object item in (IList)v)
                    {
                        list.Add(CopyValue(item, e, unityRules, map, depth + 1));
                    }
                    return list;
                }
                if (def == typeof(Dictionary<,>))
                {
                    Type[] args = t.GetGenericArguments();
                    var dict = (IDictionary)Activator.CreateInstance(t, t.GetProperty("Comparer").GetValue(v));
                    map[v] = dict;
                    foreach (DictionaryEntry entry in (IDictionary)v)
                    {
                        dict[CopyValue(entry.Key, args[0], false, map, depth + 1)] = CopyValue(entry.Value, args[1], false, map, depth + 1);
                    }
                    return dict;
                }
                if (def == typeof(HashSet<>))
                {
                    return Activator.CreateInstance(t, v, t.GetProperty("Comparer").GetValue(v));
                }
            }
            if (t.IsValueType)
            {
                // v is a fresh box from FieldInfo.GetValue / Array.GetValue, so it can be filled in place.
                CopyFields(v, v, map, depth + 1);
                return v;
            }
            if (!EngineSerialization.IsSerializableCustom(t))
            {
                return v;
            }
            object clone = EngineSerialization.CreateInstance(t);
            map[v] = clone;
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }
    }
}
