// Stand-in for UnityEditor.Events.UnityEventTools (Unity editor): lets the start wire the persistent
// listeners that the Unity editor would have saved in scenes and prefabs; Instantiate copies them.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            Add(unityEvent, call, PersistentListenerMode.EventDefined, c => { });
        }

        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
        {
            Add(unityEvent, call, PersistentListenerMode.EventDefined, c => { });
        }

        public static void AddPersistentListener<T0, T1>(UnityEvent<T0, T1> unityEvent, UnityAction<T0, T1> call)
        {
            Add(unityEvent, call, PersistentListenerMode.EventDefined, c => { });
        }

        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            Add(unityEvent, call, PersistentListenerMode.Void, c => { });
        }

        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument)
        {
            Add(unityEvent, call, PersistentListenerMode.Int, c => c.m_IntArgument = argument);
        }

        public static void AddFloatPersistentListener(UnityEventBase unityEvent, UnityAction<float> call, float argument)
        {
            Add(unityEvent, call, PersistentListenerMode.Float, c => c.m_FloatArgument = argument);
        }

        public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument)
        {
            Add(unityEvent, call, PersistentListenerMode.String, c => c.m_StringArgument = argument);
        }

        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument)
        {
            Add(unityEvent, call, PersistentListenerMode.Bool, c => c.m_BoolArgument = argument);
        }

        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument)
            where T : UnityEngine.Object
        {
            Add(unityEvent, call, PersistentListenerMode.Object, c => c.m_ObjectArgument = argument);
        }

        public static void RemovePersistentListener(UnityEventBase unityEvent, int index)
        {
            unityEvent.RemovePersistentCall(index);
        }

        private static void Add(UnityEventBase unityEvent, Delegate call, PersistentListenerMode mode, Action<PersistentCall> setArgument)
        {
            if (unityEvent == null)
            {
                throw new ArgumentNullException(nameof(unityEvent));
            }
            if (call == null)
            {
                throw new ArgumentNullException(nameof(call));
            }
            // Only the delegate's target is checked here, whereas Unity also rejects a method that
            // is not declared on the target's type; this stub accepts such a pair and stores the
            // method name against that target.
            UnityEngine.Object target = call.Target as UnityEngine.Object;
            if (ReferenceEquals(target, null))
            {
                throw new ArgumentException("Could not register callback " + call.Method.Name
                    + ": a persistent listener's target must be a UnityEngine.Object.");
            }
            PersistentCall persistent = new PersistentCall
            {
                m_Target = target,
                m_MethodName = call.Method.Name,
                m_Mode = mode
            };
            setArgument(persistent);
            unityEvent.AddPersistentCall(persistent);
        }
    }
}
