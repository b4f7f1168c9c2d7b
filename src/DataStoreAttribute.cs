/*
 * Loads every attribute definition asset under the Resources path at Awake and indexes each one by
 * its Id. The static lookups read the single instance set in Awake, so calling them before Awake
 * throws a null reference.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class DataStoreAttribute : MonoBehaviour
{
    /// <summary>
    /// 声明从 Resources 加载属性数据的相对路径
    /// </summary>
    private const string ATTRIBUTE_PATH = "StaticDataAttribute";

    private static DataStoreAttribute _instance;

    private readonly Dictionary<int, StaticDataAttribute> _attributeById = new();
    public static IEnumerable<StaticDataAttribute> AllAttributes => _instance._attributeById.Values;
    
    private void Awake()
    {
        _instance = this;
        
        var attributes = Resources.LoadAll<StaticDataAttribute>(ATTRIBUTE_PATH);
        for (var i = 0; i < attributes.Length; i++)
        {
            var item = attributes[i];
            // Assigning through the indexer means a duplicate Id does not throw: the later asset
            // in the loaded array replaces the earlier one.
            _attributeById[item.Id] = item;
        }
    }

    /// <summary>
    /// 获取一个指定 id 的静态数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static StaticDataAttribute GetAttribute(int id)
    {
        // Throws KeyNotFoundException for an id with no loaded asset.
        return _instance._attributeById[id];
    }
}
