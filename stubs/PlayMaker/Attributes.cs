// Stand-in for PlayMaker's inspector attributes and editor enums (HutongGames.PlayMaker): they only carry their arguments.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Only three of PlayMaker's many action categories are listed here.
    /// </summary>
    public enum ActionCategory
    {
        ScriptControl,
        StateMachine,
        Vector2
    }

    public enum UIHint
    {
        None,
        Behaviour,
        Coroutine,
        Variable,
        FsmName,
        FsmEvent,
        FsmBool
    }

    /// <summary>
    /// Only some of PlayMaker's variable types are listed, so the numeric values after Vector3 need
    /// not match PlayMaker's own.
    /// </summary>
    public enum VariableType
    {
        Unknown = -1,
        Float,
        Int,
        Bool,
        GameObject,
        String,
        Vector2,
        Vector3,
        Object,
        Array
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public string Category { get; }

        public ActionCategoryAttribute(string category)
        {
            Category = category;
        }

        public ActionCategoryAttribute(ActionCategory category)
        {
            Category = category.ToString();
        }
    }

    // Files that import UnityEngine too name this one qualified or through an alias, so it does not clash with UnityEngine.TooltipAttribute.
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public string Text { get; }

        public TooltipAttribute(string text)
        {
            Text = text;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TitleAttribute : Attribute
    {
        public string Text { get; }

        public TitleAttribute(string text)
        {
            Text = text;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHint Hint { get; }

        public UIHintAttribute(UIHint hint)
        {
            Hint = hint;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HideIfAttribute : Attribute
    {
        public string Test { get; }

        public HideIfAttribute(string test)
        {
            Test = test;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public string Section { get; }

        public ActionSectionAttribute(string section)
        {
            Section = section;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public Type Type0 { get; }

        public CheckForComponentAttribute(Type type0)
        {
            Type0 = type0;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ObjectTypeAttribute : Attribute
    {
        public Type ObjectType { get; }

        public ObjectTypeAttribute(Type objectType)
        {
            ObjectType = objectType;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ArrayEditorAttribute : Attribute
    {
        public VariableType VariableType { get; }

        public ArrayEditorAttribute(VariableType variableType)
        {
            VariableType = variableType;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HasFloatSliderAttribute : Attribute
    {
        public float MinValue { get; }
        public float MaxValue { get; }

        public HasFloatSliderAttribute(float minValue, float maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }
}
