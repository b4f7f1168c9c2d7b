// Stand-in for PlayMaker's FSM variables (HutongGames.PlayMaker): NamedVariable and its typed kinds, FsmArray, FsmVariables.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker
{
    // A variable that is None (UseVariable set, no name) means "not set": actions then leave that value alone.
    // A named variable is shared with the FSM's variable of that name when the FSM starts.
    [Serializable]
    public abstract class NamedVariable
    {
        public string Name { get; set; } = "";
        public bool UseVariable { get; set; }

        public bool IsNone => UseVariable && string.IsNullOrEmpty(Name);

        protected NamedVariable()
        {
        }

        protected NamedVariable(string name)
        {
            Name = name;
            UseVariable = !string.IsNullOrEmpty(name);
        }
    }

    [Serializable]
    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }

        public FsmFloat() { }
        public FsmFloat(string name) : base(name) { }
        public FsmFloat(float value) { Value = value; }

        public static implicit operator FsmFloat(float value) => new FsmFloat(value);
        public override string ToString() => Value.ToString();
    }

    [Serializable]
    public class FsmInt : NamedVariable
    {
        public int Value { get; set; }

        public FsmInt() { }
        public FsmInt(string name) : base(name) { }
        public FsmInt(int value) { Value = value; }

        public static implicit operator FsmInt(int value) => new FsmInt(value);
        public override string ToString() => Value.ToString();
    }

    [Serializable]
    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }

        public FsmBool() { }
        public FsmBool(string name) : base(name) { }
        public FsmBool(bool value) { Value = value; }

        public static implicit operator FsmBool(bool value) => new FsmBool(value);
        public override string ToString() => Value.ToString();
    }

    [Serializable]
    public class FsmString : NamedVariable
    {
        public string Value { get; set; } = "";

        public FsmString() { }
        public FsmString(string name) : base(name) { }

        public static implicit operator FsmString(string value) => new FsmString { Value = value };
        public override string ToString() => Value;
    }

    [Serializable]
    public class FsmVector2 : NamedVariable
    {
        public Vector2 Value { get; set; }

        public FsmVector2() { }
        public FsmVector2(string name) : base(name) { }
        public FsmVector2(Vector2 value) { Value = value; }

        public static implicit operator FsmVector2(Vector2 value) => new FsmVector2(value);
        public override string ToString() => Value.ToString();
    }

    [Serializable]
    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value { get; set; }

        public FsmVector3() { }
        public FsmVector3(string name) : base(name) { }
        public FsmVector3(Vector3 value) { Value = value; }

        public static implicit operator FsmVector3(Vector3 value) => new FsmVector3(value);
        public override string ToString() => Value.ToString();
    }

    [Serializable]
    public class FsmGameObject : NamedVariable
    {
        public GameObject Value { get; set; }

        public FsmGameObject() { }
        public FsmGameObject(string name) : base(name) { }
        public FsmGameObject(GameObject value) { Value = value; }

        public static implicit operator FsmGameObject(GameObject value) => new FsmGameObject(value);
        public override string ToString() => Value == null ? "None" : Value.name;
    }

    [Serializable]
    public class FsmObject : NamedVariable
    {
        public Object Value { get; set; }

        public FsmObject() { }
        public FsmObject(string name) : base(name) { }
        public FsmObject(Object value) { Value = value; }

        public static implicit operator FsmObject(Object value) => new FsmObject(value);
        public override string ToString() => Value == null ? "None" : Value.name;
    }

    // Items are boxed values of ElementType; an empty slot reads as that type's default.
    [Serializable]
    public class FsmArray : NamedVariable
    {
        public VariableType ElementType { get; set; }
        object[] values = new object[0];

        public FsmArray() { }
        public FsmArray(string name) : base(name) { }

        public object[] Values
        {
            get => values;
            set => values = value ?? new object[0];
        }

        public int Length => values.Length;

        public Vector4[] vector4Values => values.Select(ToVector4).ToArray();

        public object Get(int index) => values[index];

        public void Set(int index, object value) => values[index] = value;

        public void Resize(int newLength) => Array.Resize(ref values, newLength);

        public void Clear() => Array.Clear(values);

        static Vector4 ToVector4(object value)
        {
            switch (value)
            {
                case Vector2 v: return v;
                case Vector3 v: return v;
                case Vector4 v: return v;
                case Color c: return c;
                default: return new Vector4(0f, 0f, 0f, 0f);
            }
        }
    }

    // The FSM's named variables. Asking for a name that is missing adds a variable of that name.
    [Serializable]
    public class FsmVariables
    {
        List<NamedVariable> variables = new List<NamedVariable>();

        public NamedVariable[] GetAllNamedVariables() => variables.ToArray();

        public NamedVariable GetVariable(string name) => variables.Find(v => v.Name == name);

        public FsmFloat GetFsmFloat(string name) => Get<FsmFloat>(name);
        public FsmInt GetFsmInt(string name) => Get<FsmInt>(name);
        public FsmBool GetFsmBool(string name) => Get<FsmBool>(name);
        public FsmString GetFsmString(string name) => Get<FsmString>(name);
        public FsmVector2 GetFsmVector2(string name) => Get<FsmVector2>(name);
        public FsmVector3 GetFsmVector3(string name) => Get<FsmVector3>(name);
        public FsmGameObject GetFsmGameObject(string name) => Get<FsmGameObject>(name);
        public FsmObject GetFsmObject(string name) => Get<FsmObject>(name);
        public FsmArray GetFsmArray(string name) => Get<FsmArray>(name);

        T Get<T>(string name) where T : NamedVariable, new()
        {
            var variable = variables.OfType<T>().FirstOrDefault(v => v.Name == name);
            if (variable == null)
            {
                variable = new T { Name = name, UseVariable = true };
                variables.Add(variable);
            }
            return variable;
        }

        internal NamedVariable Bind(NamedVariable variable)
        {
            var existing = variables.Find(v => v.Name == variable.Name && v.GetType() == variable.GetType());
            if (existing != null)
            {
                return existing;
            }
            variables.Add(variable);
            return variable;
        }
    }
}
