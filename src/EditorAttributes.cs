using System;
using UnityEngine;

/// <summary>
/// Hides the script field in the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class HideMonoScriptAttribute : Attribute
{
}

/// <summary>
/// Draws a colour field with the game's palette in the inspector.
/// </summary>
public class HyColorAttribute : PropertyAttribute
{
}

/// <summary>
/// A help text shown above the field in the inspector.
/// </summary>
public class HelperAttribute : PropertyAttribute
{
    public readonly string HelpText;

    public HelperAttribute(string helpText)
    {
        HelpText = helpText;
    }
}
