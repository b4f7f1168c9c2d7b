// Stand-in for UnityEngine.Object (Unity engine): lifetime (a destroyed object equals null), names, ids,
// Instantiate / Destroy / DontDestroyOnLoad and FindObjectsOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;

        private readonly int m_InstanceId = ++s_NextId;
        private string m_Name = "";
        internal bool destroyed;
        internal bool destroying;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        /// <summary>
        /// Stored and returned only, with no effect in this stub, while Unity reads these flags to
        /// hide objects and to keep them from being saved or unloaded.
        /// </summary>
        public HideFlags hideFlags { get; set; }

        internal virtual string GetName() => m_Name;

        internal virtual void SetName(string value) => m_Name = value ?? "";

        // A component only lives while it sits on a GameObject (as in Unity, `new SomeComponent()` is null).
        internal virtual bool IsAlive => !destroyed;

        public int GetInstanceID() => m_InstanceId;

        public override int GetHashCode() => m_InstanceId;

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && !IsAlive;
        }

        public override string ToString() => IsAlive ? name + " (" + GetType().FullName + ")" : "null";

        public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null) && exists.IsAlive;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || !x.IsAlive;
            bool yNull = ReferenceEquals(y, null) || !y.IsAlive;
            if (xNull && yNull)
            {
                return ReferenceEquals(x, null) || ReferenceEquals(y, null) || ReferenceEquals(x, y);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static Object Instantiate(Object original) => EngineCloner.Instantiate(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) => EngineCloner.Instantiate(original, parent, false, null, null);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return EngineCloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return EngineCloner.Instantiate(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return EngineCloner.Instantiate(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                EngineLoop.QueueDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// This stub ignores allowDestroyingAssets and destroys whatever it is given, while Unity
        /// refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj)
            {
                EngineLoop.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.sceneRef = SceneManagement.SceneManager.DontDestroyOnLoadScene;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            T[] all = FindObjectsOfType<T>(includeInactive);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var result = new List<T>();
            foreach (Object o in FindObjectsOfType(typeof(T), includeInactive))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type, false);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var result = new List<Object>();
            foreach (GameObject go in EngineLoop.GameObjects.ToArray())
            {
                if (!go || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    result.Add(go);
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && c)
                    {
                        result.Add(c);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
