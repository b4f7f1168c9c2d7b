// Stand-in for UnityEngine's ScriptableObject (Unity engine): data objects; CreateInstance and Instantiate call
// Awake and OnEnable, Destroy calls OnDisable and OnDestroy.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineLoop.Call(so, "Awake");
            EngineLoop.Call(so, "OnEnable");
            return so;
        }

        public void SetDirty()
        {
        }
    }
}
