// Stand-in for PlayMaker's event and target types (HutongGames.PlayMaker): FsmEvent, FsmEventTarget, FsmOwnerDefault, FunctionCall.
using System;
using System.Collections.Concurrent;

namespace HutongGames.PlayMaker
{
    // Transitions match events by name, so any two FsmEvents of the same name are the same event.
    public class FsmEvent
    {
        static readonly ConcurrentDictionary<string, FsmEvent> events = new ConcurrentDictionary<string, FsmEvent>();

        public static FsmEvent Finished => GetFsmEvent("FINISHED");

        public string Name { get; set; }

        public FsmEvent(string name)
        {
            Name = name;
        }

        public static FsmEvent GetFsmEvent(string eventName) => events.GetOrAdd(eventName, name => new FsmEvent(name));

        public static bool IsNullOrEmpty(FsmEvent fsmEvent) => fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name);

        public override string ToString() => Name;
    }

    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    [Serializable]
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }
        public FsmGameObject GameObject { get; set; } = new FsmGameObject();
    }

    // Who receives an event sent with Fsm.Event(target, event). A null target means Self.
    [Serializable]
    public class FsmEventTarget
    {
        public enum EventTarget
        {
            Self,
            GameObject,
            GameObjectFSM,
            FSMComponent,
            BroadcastAll,
            SubFSMs
        }

        public EventTarget target;
        public FsmBool excludeSelf = false;
        public FsmOwnerDefault gameObject = new FsmOwnerDefault();
        public FsmString fsmName = "";
        public FsmBool sendToChildren = false;
        public PlayMakerFSM fsmComponent;

        public static FsmEventTarget Self => new FsmEventTarget();
    }

    // A method to call by name; ParameterType is "None" or names which parameter field holds the one argument.
    [Serializable]
    public class FunctionCall
    {
        public string FunctionName = "";
        public string ParameterType = "None";
        public FsmBool BoolParameter = new FsmBool();
        public FsmInt IntParameter = new FsmInt();
        public FsmFloat FloatParameter = new FsmFloat();
        public FsmString StringParameter = new FsmString();
        public FsmGameObject GameObjectParameter = new FsmGameObject();
        public FsmObject ObjectParameter = new FsmObject();

        internal object[] Arguments()
        {
            switch (ParameterType)
            {
                case "bool": return new object[] { BoolParameter.Value };
                case "int": return new object[] { IntParameter.Value };
                case "float": return new object[] { FloatParameter.Value };
                case "string": return new object[] { StringParameter.Value };
                case "GameObject": return new object[] { GameObjectParameter.Value };
                case "Object": return new object[] { ObjectParameter.Value };
                default: return new object[0];
            }
        }
    }
}
