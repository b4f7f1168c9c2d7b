// Stand-in for the Render Pipelines Core volume framework (UnityEngine.Rendering): Volume, VolumeProfile and VolumeComponent, holding values only.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Rendering
{
    [AttributeUsage(AttributeTargets.Class)]
    public class VolumeComponentMenuAttribute : Attribute
    {
        public readonly string menu;

        public VolumeComponentMenuAttribute(string menu)
        {
            this.menu = menu;
        }
    }

    [Serializable]
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;

        // A new component of the same type holding the same parameter values (parameters are not shared).
        internal VolumeComponent CloneComponent()
        {
            var type = GetType();
            var copy = (VolumeComponent)ScriptableObject.CreateInstance(type);
            copy.active = active;
            for (var t = type; t != null && t != typeof(VolumeComponent); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(VolumeParameter).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    var source = (VolumeParameter)field.GetValue(this);
                    var target = (VolumeParameter)field.GetValue(copy);
                    if (source != null && target != null)
                    {
                        target.SetValue(source);
                    }
                }
            }
            return copy;
        }
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            if (Has<T>())
            {
                throw new InvalidOperationException("Component already exists in the volume");
            }
            var component = ScriptableObject.CreateInstance<T>();
            if (overrides)
            {
                SetAllOverridesTo(component, true);
            }
            components.Add(component);
            return component;
        }

        public bool Has<T>() where T : VolumeComponent
        {
            foreach (var component in components)
            {
                if (component is T)
                {
                    return true;
                }
            }
            return false;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (var item in components)
            {
                // This matches subclasses too (is T); the real TryGet and Has compare the exact
                // type, so asking for a base type finds nothing there.
                if (item is T found)
                {
                    component = found;
                    return true;
                }
            }
            component = null;
            return false;
        }

        private static void SetAllOverridesTo(VolumeComponent component, bool state)
        {
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.GetValue(component) is VolumeParameter parameter)
                {
                    parameter.overrideState = state;
                }
            }
        }
    }

    /// <summary>
    /// Unlike the Render Pipelines Core Volume, this stub registers with no volume manager and has
    /// no blend distance, so nothing blends or applies these values.
    /// </summary>
    public class Volume : MonoBehaviour
    {
        public bool isGlobal = true;
        public float weight = 1f;
        public float priority;
        public VolumeProfile sharedProfile;

        [NonSerialized] private VolumeProfile m_InternalProfile;

        // As in Unity: the first read makes this volume its own copy of sharedProfile, so changes stay on this volume.
        public VolumeProfile profile
        {
            get
            {
                if (m_InternalProfile == null)
                {
                    m_InternalProfile = ScriptableObject.CreateInstance<VolumeProfile>();
                    if (sharedProfile != null)
                    {
                        m_InternalProfile.name = sharedProfile.name;
                        foreach (var item in sharedProfile.components)
                        {
                            // Null entries are skipped here; Unity's version instantiates each
                            // item, and Object.Instantiate throws on null.
                            if (item != null)
                            {
                                m_InternalProfile.components.Add(item.CloneComponent());
                            }
                        }
                    }
                }
                return m_InternalProfile;
            }
            set => m_InternalProfile = value;
        }

        public bool HasInstantiatedProfile()
        {
            return m_InternalProfile != null;
        }
    }
}
