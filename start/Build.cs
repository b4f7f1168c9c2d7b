using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Small helpers that make scene and prefab objects the way the editor would: an object is made under
    /// its parent, its components are added and their fields set while the root is still inactive, and
    /// the root is woken last so every Awake sees the fields the scene holds.
    /// </summary>
    public static class Build
    {
        public static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent)
            {
                go.transform.SetParent(parent, false);
            }
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        // An object under parent with one component of type T.
        public static T Child<T>(string name, Transform parent, bool active = true) where T : Component
        {
            var go = Go(name, parent, active);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        public static TextMeshProUGUI Text(string name, Transform parent, bool active = true) =>
            Child<TextMeshProUGUI>(name, parent, active);

        public static Image Image(string name, Transform parent, bool active = true) =>
            Child<Image>(name, parent, active);

        public static Button Button(string name, Transform parent, bool active = true) =>
            Child<Button>(name, parent, active);

        public static CanvasGroup Group(string name, Transform parent, bool active = true) =>
            Child<CanvasGroup>(name, parent, active);
    

        /// <summary>
        /// Gives each empty reference field of c (public or [SerializeField]) whose type is an engine
        /// object (GameObject, Transform, a renderer, a UI graphic, …) a child object named after the
        /// field, as the prefab's hierarchy would hold; references to the game's own scripts are left to
        /// the caller.
        /// </summary>
        public static T Fill<T>(T c) where T : Component
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly
                        || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(c) is UnityEngine.Object o && o)
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    if (ft.Assembly != typeof(GameObject).Assembly || ft.IsAbstract)
                    {
                        continue;
                    }
                    if (ft == typeof(GameObject))
                    {
                        f.SetValue(c, Go(f.Name, c.transform));
                    }
                    else if (ft == typeof(Transform))
                    {
                        f.SetValue(c, Go(f.Name, c.transform).transform);
                    }
                    else if (typeof(Component).IsAssignableFrom(ft))
                    {
                        var go = Go(f.Name, c.transform);
                        f.SetValue(c, go.GetComponent(ft) ?? go.AddComponent(ft));
                    }
                }
            }
            return c;
        }

        public static T AddFilled<T>(GameObject go) where T : Component => Fill(go.AddComponent<T>());
    }
}
