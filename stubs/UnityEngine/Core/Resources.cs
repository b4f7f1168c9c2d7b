// Stand-in for UnityEngine's Resources (Unity engine): Load / LoadAll over the assets that the start registered
// with Engine.RegisterResource; LoadAll also returns assets under sub-paths; a GameObject asset answers for its
// components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly List<KeyValuePair<string, Object>> s_Assets = new List<KeyValuePair<string, Object>>();

        internal static void Register(string path, Object asset)
        {
            s_Assets.Add(new KeyValuePair<string, Object>(Normalize(path), asset));
        }

        internal static void Clear() => s_Assets.Clear();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            string p = Normalize(path);
            foreach (KeyValuePair<string, Object> entry in s_Assets)
            {
                if (string.Equals(entry.Key, p, StringComparison.OrdinalIgnoreCase))
                {
                    Object found = As(entry.Value, systemTypeInstance);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            var result = new T[all.Length];
            Array.Copy(all, result, all.Length);
            return result;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string p = Normalize(path);
            var result = new List<Object>();
            foreach (KeyValuePair<string, Object> entry in s_Assets)
            {
                bool under = p.Length == 0 || string.Equals(entry.Key, p, StringComparison.OrdinalIgnoreCase)
                    || entry.Key.StartsWith(p + "/", StringComparison.OrdinalIgnoreCase);
                Object found = under ? As(entry.Value, systemTypeInstance) : null;
                if (found != null)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The body is empty, so no asset is ever unloaded or dropped from the registered list,
        /// unlike Unity, which frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        private static Object As(Object asset, Type type)
        {
            if (!asset)
            {
                return null;
            }
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        private static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');
    }
}
