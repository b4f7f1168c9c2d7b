// Stand-in for PlayMaker's FsmStateAction (HutongGames.PlayMaker): the base of every action a state runs, plus ActionHelpers and ReflectionUtils.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; private set; }
        public FsmState State { get; private set; }
        public bool Enabled { get; set; } = true;
        public bool Finished { get; set; }
        public bool Entered { get; set; }

        public GameObject Owner => Fsm?.GameObject;

        // Makes an action the way PlayMaker's editor adds one: Reset sets its defaults, then setup sets its fields.
        public static T Create<T>(Action<T> setup = null) where T : FsmStateAction, new()
        {
            var action = new T();
            action.Reset();
            setup?.Invoke(action);
            return action;
        }

        public virtual void Reset() { }
        public virtual void Awake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnExit() { }
        public virtual string AutoName() => null;

        public void Finish()
        {
            Finished = true;
        }

        // As Unity's deserialization would, gives empty values to unset variable fields, and shares named variables with the FSM.
        internal void Init(Fsm fsm, FsmState state)
        {
            Fsm = fsm;
            State = state;
            foreach (var field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var value = field.GetValue(this);
                if (value == null && IsSerializedClass(field.FieldType))
                {
                    value = Activator.CreateInstance(field.FieldType);
                    field.SetValue(this, value);
                }
                if (value is NamedVariable variable && !string.IsNullOrEmpty(variable.Name))
                {
                    field.SetValue(this, fsm.Variables.Bind(variable));
                }
            }
        }

        static bool IsSerializedClass(Type type)
        {
            return !type.IsAbstract && (typeof(NamedVariable).IsAssignableFrom(type) || type == typeof(FsmOwnerDefault)
                || type == typeof(FsmEventTarget) || type == typeof(FunctionCall));
        }
    }

    public static class ActionHelpers
    {
        // The FSM of that name on the object, or its first FSM when the name is empty.
        public static PlayMakerFSM GetGameObjectFsm(GameObject go, string fsmName)
        {
            if (go == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(fsmName))
            {
                foreach (var fsm in go.GetComponents<PlayMakerFSM>())
                {
                    if (fsm.FsmName == fsmName)
                    {
                        return fsm;
                    }
                }
                Debug.LogWarning($"Could not find FSM: {fsmName}");
            }
            return go.GetComponent<PlayMakerFSM>();
        }
    }

    public static class ReflectionUtils
    {
        static readonly ConcurrentDictionary<string, Type> types = new ConcurrentDictionary<string, Type>();

        // The type of that full name in any loaded assembly, or null.
        public static Type GetGlobalType(this string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            if (types.TryGetValue(typeName, out var type))
            {
                return type;
            }
            type = Type.GetType(typeName);
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type ??= assembly.GetType(typeName);
            }
            if (type != null)
            {
                types[typeName] = type;
            }
            return type;
        }
    }
}
