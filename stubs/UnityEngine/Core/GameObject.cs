// Stand-in for UnityEngine's GameObject (Unity engine): components, activation, layer, tag, scene and lookups.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Component 0 holds the Transform (or RectTransform), and parenting lives on the transforms,
    /// so activeInHierarchy, scene and the parent and child lookups all walk transform links.
    /// AddComponent first adds any missing RequireComponent types, refuses abstract, non-component
    /// or duplicate DisallowMultipleComponent types with a logged error, then registers the new
    /// component with EngineLoop and wakes a MonoBehaviour only when the object is active in the
    /// hierarchy. SetActive notifies EngineLoop only when activeInHierarchy actually flips.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal Scene sceneRef;
        private string m_Name;
        private string m_Tag = "Untagged";
        private int m_Layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool rectTransform)
        {
            m_Name = name ?? "";
            sceneRef = SceneManager.GetActiveScene();
            Transform t = rectTransform ? new RectTransform() : new Transform();
            t.gameObjectRef = this;
            components.Add(t);
            EngineLoop.GameObjects.Add(this);
        }

        internal override string GetName() => m_Name;

        internal override void SetName(string value) => m_Name = value ?? "";

        public GameObject gameObject => this;

        public Transform transform => (Transform)components[0];

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentRef)
                {
                    if (!t.gameObjectRef.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public int layer
        {
            get => m_Layer;
            // Any int is stored, unlike Unity, which accepts only layers 0 to 31 and logs an error
            // otherwise.
            set => m_Layer = value;
        }

        public string tag
        {
            get => m_Tag;
            // Any string is accepted and null or empty becomes Untagged, unlike Unity, which
            // throws for a tag not defined in the tag manager.
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool isStatic { get; set; }

        public Scene scene => transform.root.gameObjectRef.sceneRef;

        /// <summary>
        /// A plain string compare, unlike Unity, which logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;

        public void SetActive(bool value)
        {
            // A destroyed object is ignored here, unlike Unity, which throws
            // MissingReferenceException.
            if (destroyed || activeSelfFlag == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (was != activeInHierarchy)
            {
                EngineLoop.ActiveChanged(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (destroyed)
            {
                // Unity throws MissingReferenceException here rather than
                // InvalidOperationException.
                throw new InvalidOperationException("AddComponent on a destroyed GameObject '" + m_Name + "'.");
            }
            if (componentType == typeof(Transform))
            {
                return transform;
            }
            if (componentType == typeof(RectTransform))
            {
                return EngineLoop.MakeRectTransform(this);
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("Cannot add component of type " + componentType.Name + " to '" + m_Name + "'.");
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (r != null && GetComponent(r) == null && !r.IsAbstract && !r.IsInterface)
                    {
                        AddComponent(r);
                    }
                }
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogError("The component " + componentType.Name + " can't be added because '" + m_Name +
                    "' already contains the same component.");
                return null;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectRef = this;
            components.Add(c);
            EngineLoop.Attached(c);
            c.OnEngineAttach();
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                EngineLoop.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    results.Add(t);
                }
            }
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default;
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            CollectInChildren(this, includeInactive, list, true, type);
            return list.Count > 0 ? list[0] : null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(this, includeInactive, list, false);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(this, includeInactive, results, false);
        }

        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            CollectInChildren(this, includeInactive, list, false, type);
            return list.ToArray();
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parentRef)
            {
                GameObject go = t.gameObjectRef;
                if (includeInactive || go.activeInHierarchy)
                {
                    T found = go.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t.parentRef)
            {
                GameObject go = t.gameObjectRef;
                if (includeInactive || go.activeInHierarchy)
                {
                    Component found = go.GetComponent(type);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parentRef)
            {
                GameObject go = t.gameObjectRef;
                if (includeInactive || go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T found)
                        {
                            list.Add(found);
                        }
                    }
                }
            }
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list, bool firstOnly, Type type = null)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (type != null ? type.IsInstanceOfType(c) : c is T)
                {
                    list.Add((T)(object)c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in go.transform.children)
            {
                CollectInChildren(child.gameObjectRef, includeInactive, list, firstOnly, type);
                if (firstOnly && list.Count > 0)
                {
                    return;
                }
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.GameObjects)
            {
                if (go.activeInHierarchy && !go.destroyed)
                {
                    if (name.Contains('/') ? EndsWithPath(go, name.Trim('/')) : go.m_Name == name)
                    {
                        return go;
                    }
                }
            }
            return null;
        }

        private static bool EndsWithPath(GameObject go, string path)
        {
            string[] parts = path.Split('/');
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObjectRef.m_Name != parts[i])
                {
                    return false;
                }
                t = t.parentRef;
            }
            return true;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// An undefined tag just yields an empty array, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.GameObjects)
            {
                if (!go.destroyed && go.m_Tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        // Engine hook for the other stand-ins (physics, particles): calls `methodName` on every MonoBehaviour of
        // this object that has been awoken, passing `arg` when the method takes one parameter.
        internal void SendEngineMessage(string methodName, object arg)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    EngineLoop.CallMessage(mb, methodName, arg);
                }
            }
        }
    }
}
