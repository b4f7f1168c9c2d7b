/*
 * Indexes the MonoBehaviours of game objects by every class in their hierarchy below MonoBehaviour
 * and by every interface they implement, so a lookup by any of those types finds them. Each type
 * maps to a set, so adding the same object twice creates no duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ComponentIndex : Dictionary<Type, HashSet<object>>
{
    private void AddInstance(Type type, object instance)
    {
        if (!TryGetValue(type, out var list))
        {
            list = new HashSet<object>();
            this[type] = list;
        }

        list.Add(instance);
    }

    public void AddGameObject(GameObject gameObject)
    {
        foreach (var component in gameObject.GetComponents<MonoBehaviour>())
        {
            var runtimeType = component.GetType();
            // Walks from the runtime type up through its base classes and stops before
            // MonoBehaviour; interfaces are added again at each level, and the sets absorb the
            // repeats.
            do
            {
                AddInstance(runtimeType, component);
                foreach (var interfaceType in runtimeType.GetInterfaces()) AddInstance(interfaceType, component);

                runtimeType = runtimeType.BaseType;
            } while (runtimeType != null && runtimeType != typeof(MonoBehaviour));
        }
    }

    public List<T> GetComponents<T>()
    {
        if (!TryGetValue(typeof(T), out var objects)) return new List<T>();
        return objects.Cast<T>().ToList();
    }

    public T GetComponent<T>()
    {
        // Returns default when the type is absent; with several matches the pick follows HashSet
        // order, which is unspecified.
        if (!TryGetValue(typeof(T), out var objects)) return default;

        return objects.Cast<T>().FirstOrDefault();
    }
}
