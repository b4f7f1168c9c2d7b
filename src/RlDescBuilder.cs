/*
 * Builds a description string by reading named fields from components through reflection. Each
 * value is wrapped in a bold colour tag, and the results are placed into DescTemplate's numbered
 * slots in argument order.
 */
using System;
using System.Linq;
using UnityEngine;

public class RlDescBuilder : MonoBehaviour
{
    [Serializable]
    public class DescArgument
    {
        public MonoBehaviour Component;

        public string FieldName;

        public Color Color = Color.red;
    }

    public string DescTemplate;

    public DescArgument[] Arguments;

    public string BuildDesc()
    {
        var args = Arguments
            .Select(arg =>
            {
                // GetField with no binding flags finds only public fields, so an unknown name
                // returns null and this line then throws.
                var value = arg.Component.GetType().GetField(arg.FieldName).GetValue(arg.Component);
                // A red argument whose value is 5 becomes <color=#FF0000><b>5</b></color>.
                return $"<color=#{ColorUtility.ToHtmlStringRGB(arg.Color)}><b>{value}</b></color>";
            })
            .ToArray();
        // The template "Deals {0} damage" takes the first argument, and a slot index beyond the
        // argument count makes Format throw.
        return string.Format(DescTemplate, args);
    }
}
