/*
 * Holds a default value and a stack of temporary overrides, each keyed by a new Guid. Value
 * returns the newest override still present, or the default when none remain. Removing an override
 * from the middle leaves the newest one in effect.
 */
using System;
using System.Collections.Specialized;
using UnityEngine;

[Serializable]
public class Overridable<T>
{
    public T DefaultValue;
    
    private readonly OrderedDictionary _overrideValue = new();

    public T Value
    {
        get
        {
            if (_overrideValue.Count > 0)
            {
                // OrderedDictionary keeps insertion order, so index Count-1 is the newest
                // override. For example, add A then B and Value is B; remove B and Value is A
                // again.
                var last = _overrideValue[_overrideValue.Count - 1];
                return (T)last;
            }

            return DefaultValue;
        }
    }

    public Guid OverrideValue(T newValue)
    {
        var guid = Guid.NewGuid();
        _overrideValue.Add(guid, newValue);
        return guid;
    }

    public void RemoveOverride(Guid overrideId)
    {
        if (_overrideValue.Contains(overrideId))
        {
            _overrideValue.Remove(overrideId);
        }
        else
        {
            // An unknown or already removed id only logs a warning.
            Debug.LogWarning("override id not found");
        }
    }
}
