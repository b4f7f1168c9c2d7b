/*
 * Creates one runtime attribute object for each static attribute definition at startup, and lets
 * other code look one up by definition or by id. Awake copies every definition from
 * DataStoreAttribute into a dictionary, so that store's Awake must already have run. OnDestroy
 * disposes each runtime object built here.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class AttributeSystem : MonoBehaviour
{
    public static AttributeSystem Instance { get; private set; }

    private readonly Dictionary<StaticDataAttribute, RuntimeAttribute> _instanceByAttribute = new();
    public IEnumerable<RuntimeAttribute> AllInstances => _instanceByAttribute.Values;

    private void Awake()
    {
        Instance = this;

        foreach (var staticData in DataStoreAttribute.AllAttributes)
        {
            var instance = new RuntimeAttribute
            {
                StaticData = staticData
            };

            _instanceByAttribute[staticData] = instance;
        }
    }

    private void OnDestroy()
    {
        foreach (var instance in AllInstances)
        {
            instance.Dispose();
        }
    }

    public RuntimeAttribute GetInstance(int id)
    {
        // An id with no loaded definition throws here, inside DataStoreAttribute.GetAttribute,
        // before the lookup below that returns null is reached.
        var staticData = DataStoreAttribute.GetAttribute(id);
        return GetInstance(staticData);
    }

    public RuntimeAttribute GetInstance(StaticDataAttribute staticData)
    {
        // A definition with no runtime entry gives null instead of an exception.
        if (_instanceByAttribute.TryGetValue(staticData, out var instance))
        {
            return instance;
        }
        return null;
    }
}
