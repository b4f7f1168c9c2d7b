// Stand-in for PlayMaker's Fsm, FsmState and FsmTransition (HutongGames.PlayMaker): a state machine of states holding actions, switched by events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmTransition
    {
        public FsmEvent FsmEvent { get; set; }
        public string ToState { get; set; }

        public string EventName => FsmEvent?.Name ?? "";
    }

    [Serializable]
    public class FsmState
    {
        public string Name { get; set; }
        public FsmStateAction[] Actions { get; set; } = new FsmStateAction[0];
        public FsmTransition[] Transitions { get; set; } = new FsmTransition[0];
        public Fsm Fsm { get; internal set; }
    }

    // Events are handled at once: the FSM leaves its state (OnExit of the entered actions) and enters the next
    // (OnEnter of its actions in order). An event raised while an action of this FSM runs waits until that action
    // returns; the state's remaining actions are then skipped. FINISHED is sent once all actions of the state have finished.
    // Not [Serializable], so Instantiate leaves a clone sharing it and PlayMakerFSM makes the clone's own copy (CopyFor).
    public class Fsm
    {
        public const int MaxLoopCount = 1000;

        PlayMakerFSM owner;
        public string Name { get; set; } = "FSM";
        public string StartState { get; set; }
        public FsmVariables Variables { get; set; } = new FsmVariables();
        List<FsmState> states = new List<FsmState>();
        List<FsmTransition> globalTransitions = new List<FsmTransition>();

        bool initialized;
        bool running;
        bool exiting;
        bool finishedSent;
        int busy;
        FsmState activeState;
        FsmState switchToState;
        List<Fsm> subFsmList;

        public Fsm()
        {
        }

        internal Fsm(PlayMakerFSM owner)
        {
            this.owner = owner;
        }

        public MonoBehaviour Owner => owner;
        public GameObject GameObject => owner != null ? owner.gameObject : null;
        public FsmState[] States => states.ToArray();
        public FsmTransition[] GlobalTransitions => globalTransitions.ToArray();
        public FsmState ActiveState => activeState;
        public string ActiveStateName => activeState?.Name ?? "";
        public bool Started => running;
        public List<Fsm> SubFsmList => subFsmList ??= new List<Fsm>();

        // Building: the first state added is the start state unless StartState names another.
        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            // PlayMaker's Fsm has no AddState, AddTransition or AddGlobalTransition, since its
            // states and transitions are set up in the editor and loaded serialized; these
            // builders exist only in this stub, for making FSMs in code.
            var state = new FsmState { Name = name, Actions = actions, Fsm = this };
            states.Add(state);
            StartState ??= name;
            return state;
        }

        public FsmTransition AddTransition(string fromState, string eventName, string toState)
        {
            var state = GetState(fromState) ?? throw new ArgumentException($"No state {fromState} in FSM {Name}");
            var transition = new FsmTransition { FsmEvent = FsmEvent.GetFsmEvent(eventName), ToState = toState };
            state.Transitions = state.Transitions.Append(transition).ToArray();
            return transition;
        }

        public FsmTransition AddGlobalTransition(string eventName, string toState)
        {
            var transition = new FsmTransition { FsmEvent = FsmEvent.GetFsmEvent(eventName), ToState = toState };
            globalTransitions.Add(transition);
            return transition;
        }

        public FsmState GetState(string stateName) => states.Find(s => s.Name == stateName);

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null)
            {
                return null;
            }
            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject?.Value;
        }

        public void Event(string fsmEventName)
        {
            Event(null, fsmEventName);
        }

        public void Event(FsmEvent fsmEvent)
        {
            Event(null, fsmEvent);
        }

        public void Event(FsmEventTarget eventTarget, string fsmEventName)
        {
            if (!string.IsNullOrEmpty(fsmEventName))
            {
                Event(eventTarget, FsmEvent.GetFsmEvent(fsmEventName));
            }
        }

        public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
        {
            if (FsmEvent.IsNullOrEmpty(fsmEvent))
            {
                return;
            }
            foreach (var fsm in Targets(eventTarget))
            {
                fsm.ProcessEvent(fsmEvent);
            }
        }

        List<Fsm> Targets(FsmEventTarget eventTarget)
        {
            var result = new List<Fsm>();
            var excludeSelf = eventTarget?.excludeSelf != null && eventTarget.excludeSelf.Value;
            switch (eventTarget?.target ?? FsmEventTarget.EventTarget.Self)
            {
                case FsmEventTarget.EventTarget.Self:
                    result.Add(this);
                    break;
                case FsmEventTarget.EventTarget.GameObject:
                    var go = eventTarget.gameObject == null ? GameObject : GetOwnerDefaultTarget(eventTarget.gameObject);
                    if (go != null)
                    {
                        var children = eventTarget.sendToChildren != null && eventTarget.sendToChildren.Value;
                        var components = children ? go.GetComponentsInChildren<PlayMakerFSM>() : go.GetComponents<PlayMakerFSM>();
                        result.AddRange(components.Select(c => c.Fsm).Where(f => !(excludeSelf && f == this)));
                    }
                    break;
                case FsmEventTarget.EventTarget.GameObjectFSM:
                    var fsmComponent = ActionHelpers.GetGameObjectFsm(GetOwnerDefaultTarget(eventTarget.gameObject), eventTarget.fsmName?.Value);
                    if (fsmComponent != null)
                    {
                        result.Add(fsmComponent.Fsm);
                    }
                    break;
                case FsmEventTarget.EventTarget.FSMComponent:
                    if (eventTarget.fsmComponent != null)
                    {
                        result.Add(eventTarget.fsmComponent.Fsm);
                    }
                    break;
                case FsmEventTarget.EventTarget.BroadcastAll:
                    result.AddRange(PlayMakerFSM.FsmList.Select(c => c.Fsm).Where(f => !(excludeSelf && f == this)));
                    break;
                case FsmEventTarget.EventTarget.SubFSMs:
                    result.AddRange(SubFsmList);
                    break;
            }
            return result;
        }

        bool Live => owner != null && owner.enabled && owner.gameObject.activeInHierarchy;

        void ProcessEvent(FsmEvent fsmEvent)
        {
            if (exiting || !Live)
            {
                return;
            }
            if (!running)
            {
                Start();
            }
            if (activeState == null)
            {
                return;
            }
            var transition = globalTransitions.Find(t => t.EventName == fsmEvent.Name)
                ?? activeState.Transitions.FirstOrDefault(t => t.EventName == fsmEvent.Name);
            if (transition == null)
            {
                return;
            }
            var toState = GetState(transition.ToState);
            if (toState == null)
            {
                Debug.LogError($"{Name}: transition {transition.EventName} goes to missing state {transition.ToState}");
                return;
            }
            switchToState = toState;
            if (busy == 0)
            {
                UpdateStateChanges();
            }
        }

        internal void Start()
        {
            if (!initialized)
            {
                initialized = true;
                foreach (var state in states)
                {
                    state.Fsm = this;
                    foreach (var action in state.Actions)
                    {
                        action.Init(this, state);
                    }
                }
                foreach (var action in states.SelectMany(s => s.Actions))
                {
                    action.Awake();
                }
            }
            running = true;
            switchToState = GetState(StartState);
            if (switchToState == null && states.Count > 0)
            {
                Debug.LogError($"{Name}: no start state {StartState}");
            }
            if (busy == 0)
            {
                UpdateStateChanges();
            }
        }

        internal void Stop()
        {
            switchToState = null;
            ExitActiveState();
            running = false;
        }

        internal void Update() => RunActions(a => a.OnUpdate());
        internal void FixedUpdate() => RunActions(a => a.OnFixedUpdate());
        internal void LateUpdate() => RunActions(a => a.OnLateUpdate());

        void RunActions(Action<FsmStateAction> call)
        {
            var state = activeState;
            if (!running || state == null)
            {
                return;
            }
            busy++;
            try
            {
                foreach (var action in state.Actions)
                {
                    if (action.Enabled && !action.Finished)
                    {
                        call(action);
                        if (switchToState != null || activeState != state)
                        {
                            break;
                        }
                    }
                }
                if (switchToState == null && activeState == state)
                {
                    CheckFinished(state);
                }
            }
            finally
            {
                busy--;
            }
            if (busy == 0)
            {
                UpdateStateChanges();
            }
        }

        void UpdateStateChanges()
        {
            busy++;
            try
            {
                for (var loops = 0; switchToState != null; loops++)
                {
                    if (loops == MaxLoopCount)
                    {
                        Debug.LogError($"{Name}: loop count exceeded {MaxLoopCount}, state switching stopped for this frame");
                        switchToState = null;
                        break;
                    }
                    var next = switchToState;
                    switchToState = null;
                    ExitActiveState();
                    EnterState(next);
                }
            }
            finally
            {
                busy--;
            }
        }

        void EnterState(FsmState state)
        {
            activeState = state;
            finishedSent = false;
            foreach (var action in state.Actions)
            {
                action.Finished = !action.Enabled;
                action.Entered = false;
            }
            foreach (var action in state.Actions)
            {
                if (action.Enabled)
                {
                    action.Entered = true;
                    action.OnEnter();
                    if (switchToState != null || activeState != state)
                    {
                        return;
                    }
                }
            }
            CheckFinished(state);
        }

        void CheckFinished(FsmState state)
        {
            if (!finishedSent && state.Actions.All(a => a.Finished))
            {
                finishedSent = true;
                ProcessEvent(FsmEvent.Finished);
            }
        }

        void ExitActiveState()
        {
            var state = activeState;
            if (state == null)
            {
                return;
            }
            exiting = true;
            try
            {
                foreach (var action in state.Actions)
                {
                    if (action.Entered)
                    {
                        action.Entered = false;
                        action.OnExit();
                    }
                }
            }
            finally
            {
                exiting = false;
                activeState = null;
            }
        }

        // A copy for a clone of the owner: fresh runtime state, actions and variables copied deep, and references to
        // objects of the original's tree pointed at the clone's.
        internal Fsm CopyFor(PlayMakerFSM newOwner)
        {
            var map = owner != null ? TreeMap(owner.transform, newOwner.transform) : o => o;
            var copy = (Fsm)DeepCopy(this, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), map);
            copy.owner = newOwner;
            copy.initialized = copy.running = copy.exiting = copy.finishedSent = false;
            copy.busy = 0;
            copy.activeState = copy.switchToState = null;
            copy.subFsmList = null;
            return copy;
        }

        // Instantiate names the clone's root "<name>(Clone)"; below it both trees have the same shape.
        static Func<UnityEngine.Object, UnityEngine.Object> TreeMap(Transform from, Transform to)
        {
            while (from.parent != null && to.parent != null && from.name == to.name)
            {
                from = from.parent;
                to = to.parent;
            }
            // When the clone's root cannot be matched by name, every reference is left pointing at
            // the original's objects, whereas Unity's Instantiate always points references to
            // objects inside the copied hierarchy at their copies.
            if (to.name != from.name + "(Clone)")
            {
                return o => o;
            }
            return o => Counterpart(o, from, to) ?? o;
        }

        static UnityEngine.Object Counterpart(UnityEngine.Object o, Transform fromRoot, Transform toRoot)
        {
            var go = o as GameObject ?? (o as Component)?.gameObject;
            if (go == null)
            {
                return null;
            }
            var path = new List<int>();
            for (var t = go.transform; t != fromRoot; t = t.parent)
            {
                if (t == null)
                {
                    return null;
                }
                path.Add(t.GetSiblingIndex());
            }
            var target = toRoot;
            for (var i = path.Count - 1; i >= 0; i--)
            {
                target = target.GetChild(path[i]);
            }
            if (o is GameObject)
            {
                return target.gameObject;
            }
            var index = Array.IndexOf(go.GetComponents(o.GetType()), o);
            var components = target.GetComponents(o.GetType());
            return index >= 0 && index < components.Length ? components[index] : null;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

        static object DeepCopy(object value, Dictionary<object, object> copies, Func<UnityEngine.Object, UnityEngine.Object> map)
        {
            if (value is UnityEngine.Object o)
            {
                return map(o);
            }
            if (value == null || !CopiesDeep(value))
            {
                return value;
            }
            // Each original maps to a single copy, so two fields that share an object still share
            // one copy afterwards; Unity's serializer, without SerializeReference, gives each such
            // field a separate copy instead.
            if (copies.TryGetValue(value, out var done))
            {
                return done;
            }
            if (value is Array array)
            {
                var arrayCopy = (Array)array.Clone();
                copies[value] = arrayCopy;
                for (var i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(DeepCopy(array.GetValue(i), copies, map), i);
                }
                return arrayCopy;
            }
            if (value is System.Collections.IList list)
            {
                var listCopy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                copies[value] = listCopy;
                foreach (var item in list)
                {
                    listCopy.Add(DeepCopy(item, copies, map));
                }
                return listCopy;
            }
            var copy = memberwiseClone.Invoke(value, null);
            copies[value] = copy;
            for (var type = value.GetType(); type != null; type = type.BaseType)
            {
                // Every instance field is copied here, private and [NonSerialized] ones included,
                // whereas Unity's Instantiate copies only serialized fields and leaves the rest at
                // their initial values.
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(copy, DeepCopy(field.GetValue(value), copies, map));
                }
            }
            return copy;
        }

        // What Unity's Instantiate copies by value: arrays, lists, actions and [Serializable] classes.
        static bool CopiesDeep(object value)
        {
            var type = value.GetType();
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) || value is Fsm || value is FsmStateAction)
            {
                return true;
            }
            return !type.IsValueType && !(value is Delegate) && type.IsDefined(typeof(SerializableAttribute), false)
                && type.Namespace?.StartsWith("System") != true;
        }
    }
}
