// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with persistent
// (serialized, copied by Instantiate) and runtime (AddListener, not copied) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode
    {
        EventDefined = 0,
        Void = 1,
        Object = 2,
        Int = 3,
        Float = 4,
        String = 5,
        Bool = 6
    }

    public enum UnityEventCallState
    {
        Off = 0,
        EditorAndRuntime = 1,
        RuntimeOnly = 2
    }

    // One listener set up "in the editor": a target object, a method name and, for the static modes, one argument.
    [Serializable]
    internal class PersistentCall
    {
        [SerializeField]
        internal Object m_Target;
        [SerializeField]
        internal string m_MethodName;
        [SerializeField]
        internal PersistentListenerMode m_Mode;
        [SerializeField]
        internal Object m_ObjectArgument;
        [SerializeField]
        internal int m_IntArgument;
        [SerializeField]
        internal float m_FloatArgument;
        [SerializeField]
        internal string m_StringArgument;
        [SerializeField]
        internal bool m_BoolArgument;
        [SerializeField]
        internal UnityEventCallState m_CallState = UnityEventCallState.RuntimeOnly;

        internal void Invoke(object[] eventArgs)
        {
            // Only Off suppresses a call here, so RuntimeOnly and EditorAndRuntime listeners
            // always fire in this stub, whereas Unity skips RuntimeOnly listeners while the
            // application is not playing.
            if (m_CallState == UnityEventCallState.Off || m_Target == null || string.IsNullOrEmpty(m_MethodName))
            {
                return;
            }
            object[] args;
            switch (m_Mode)
            {
                case PersistentListenerMode.EventDefined: args = eventArgs; break;
                case PersistentListenerMode.Void: args = new object[0]; break;
                case PersistentListenerMode.Object: args = new object[] { m_ObjectArgument == null ? null : m_ObjectArgument }; break;
                case PersistentListenerMode.Int: args = new object[] { m_IntArgument }; break;
                case PersistentListenerMode.Float: args = new object[] { m_FloatArgument }; break;
                case PersistentListenerMode.String: args = new object[] { m_StringArgument }; break;
                default: args = new object[] { m_BoolArgument }; break;
            }
            MethodInfo method = FindMethod(m_Target.GetType(), m_MethodName, args);
            if (method == null)
            {
                Debug.LogError("Invalid method " + m_MethodName + " on " + m_Target.GetType().Name + " for a persistent UnityEvent listener");
                return;
            }
            try
            {
                method.Invoke(m_Target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != args.Length)
                    {
                        continue;
                    }
                    bool fits = true;
                    for (int i = 0; i < ps.Length; i++)
                    {
                        Type pt = ps[i].ParameterType;
                        if (args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(args[i]))
                        {
                            fits = false;
                            break;
                        }
                    }
                    if (fits)
                    {
                        return m;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [NonSerialized]
        private List<Delegate> m_RuntimeCalls;

        protected UnityEventBase()
        {
            m_RuntimeCalls = new List<Delegate>();
        }

        private List<Delegate> RuntimeCalls => m_RuntimeCalls ?? (m_RuntimeCalls = new List<Delegate>());

        private List<PersistentCall> PersistentCalls => m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>());

        public int GetPersistentEventCount() => PersistentCalls.Count;

        public Object GetPersistentTarget(int index) => PersistentCalls[index].m_Target;

        public string GetPersistentMethodName(int index) => PersistentCalls[index].m_MethodName;

        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
            PersistentCalls[index].m_CallState = state;
        }

        public void RemoveAllListeners()
        {
            RuntimeCalls.Clear();
        }

        internal void AddPersistentCall(PersistentCall call)
        {
            PersistentCalls.Add(call);
        }

        internal void RemovePersistentCall(int index)
        {
            PersistentCalls.RemoveAt(index);
        }

        protected void AddCall(Delegate call)
        {
            RuntimeCalls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            RuntimeCalls.RemoveAll(d => d != null && d.Equals(call));
        }

        // Persistent listeners first, then runtime ones, each over a snapshot of the list as in Unity.
        protected void InvokeAll(object[] args, Action<Delegate> invokeRuntime)
        {
            if (PersistentCalls.Count > 0)
            {
                foreach (PersistentCall call in PersistentCalls.ToArray())
                {
                    call.Invoke(args);
                }
            }
            if (RuntimeCalls.Count > 0)
            {
                foreach (Delegate call in RuntimeCalls.ToArray())
                {
                    if (AllowInvoke(call))
                    {
                        invokeRuntime(call);
                    }
                }
            }
        }

        // A listener whose target is a destroyed UnityEngine.Object is skipped, as in Unity.
        private static bool AllowInvoke(Delegate call)
        {
            if (call == null)
            {
                return false;
            }
            Object target = call.Target as Object;
            if (!ReferenceEquals(target, null))
            {
                return target != null;
            }
            return true;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private static readonly object[] NoArgs = new object[0];

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call) => AddCall(call);

        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke()
        {
            InvokeAll(NoArgs, d => ((UnityAction)d)());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokeAll(new object[] { arg0, arg1 }, d => ((UnityAction<T0, T1>)d)(arg0, arg1));
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            InvokeAll(new object[] { arg0, arg1, arg2 }, d => ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2));
        }
    }
}
