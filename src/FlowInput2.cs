using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Input port of a runtime-logic node: pulls its value from a member (field, property or
/// parameterless method) of the upstream node it is wired to, or gives the value set directly.
/// </summary>
[Serializable]
public class FlowInput2<T>
{
    public Component Source;
    public string MemberName;
    [SerializeField] private T _value;

    public void SetValueDirectly(T value)
    {
        Source = null;
        _value = value;
    }

    public T Pull()
    {
        if (!Source || string.IsNullOrEmpty(MemberName))
        {
            return _value;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var type = Source.GetType();
        object result = type.GetProperty(MemberName, flags) is { } property ? property.GetValue(Source)
            : type.GetField(MemberName, flags) is { } field ? field.GetValue(Source)
            : type.GetMethod(MemberName, flags, null, Type.EmptyTypes, null)?.Invoke(Source, null);
        return result is T value ? value : (T)Convert.ChangeType(result, typeof(T));
    }
}
