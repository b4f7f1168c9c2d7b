// Stand-in for UnityEngine's Component and Behaviour (Unity engine): the link to the GameObject, component lookups
// and the enabled flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        internal override bool IsAlive => !destroyed && gameObjectRef != null;

        internal override string GetName() => gameObjectRef != null ? gameObjectRef.name : base.GetName();

        internal override void SetName(string value)
        {
            if (gameObjectRef != null)
            {
                gameObjectRef.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        // Engine hooks for stand-in components: after the component is added to its GameObject (on a clone, after its
        // fields were copied), and when it is destroyed.
        internal virtual void OnEngineAttach()
        {
        }

        internal virtual void OnEngineDestroy()
        {
        }

        public GameObject gameObject => gameObjectRef;

        /// <summary>
        /// Without a GameObject this returns null, while Unity throws MissingReferenceException
        /// when a destroyed component's transform is read.
        /// </summary>
        public Transform transform => gameObjectRef?.transform;

        /// <summary>
        /// This and the lookups below dereference gameObjectRef and throw NullReferenceException
        /// when it is null, where Unity throws MissingReferenceException for a destroyed component.
        /// </summary>
        public string tag
        {
            get => gameObjectRef.tag;
            set => gameObjectRef.tag = value;
        }

        public bool CompareTag(string tag) => gameObjectRef.CompareTag(tag);

        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();

        public Component GetComponent(Type type) => gameObjectRef.GetComponent(type);

        public bool TryGetComponent<T>(out T component) => gameObjectRef.TryGetComponent(out component);

        public bool TryGetComponent(Type type, out Component component) => gameObjectRef.TryGetComponent(type, out component);

        public T[] GetComponents<T>() => gameObjectRef.GetComponents<T>();

        public void GetComponents<T>(List<T> results) => gameObjectRef.GetComponents(results);

        public Component[] GetComponents(Type type) => gameObjectRef.GetComponents(type);

        public T GetComponentInChildren<T>() => gameObjectRef.GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentInChildren<T>(includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return gameObjectRef.GetComponentInChildren(type, includeInactive);
        }

        public T[] GetComponentsInChildren<T>() => gameObjectRef.GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            gameObjectRef.GetComponentsInChildren(includeInactive, results);
        }

        public void GetComponentsInChildren<T>(List<T> results) => gameObjectRef.GetComponentsInChildren(false, results);

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return gameObjectRef.GetComponentsInChildren(type, includeInactive);
        }

        public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive) => gameObjectRef.GetComponentInParent<T>(includeInactive);

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            return gameObjectRef.GetComponentInParent(type, includeInactive);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (this is MonoBehaviour mb)
                {
                    EngineLoop.Refresh(mb);
                }
            }
        }

        public bool isActiveAndEnabled => enabledFlag && gameObjectRef != null && gameObjectRef.activeInHierarchy;
    }
}
