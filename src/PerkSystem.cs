/*
 * Tracks which perks are held by instantiating each perk's RuntimeLogic prefab under a container
 * and indexing the instances. Acquire, remove and the queries share three dictionaries keyed by
 * perk: instances per perk, the holder of each exclusive group key, and a ComponentIndex for
 * finding logic components. Acquire and remove first notify handler components on the instance,
 * then raise OnAcquirePerk or OnRemovePerk, which views such as PerkWidget listen to. CanAcquire
 * checks prerequisites and bypass keys against the perks currently held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class PerkSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently woken PerkSystem. Other code reaches the system through
    /// it.
    /// </summary>
    public static PerkSystem Instance;
    
    public Transform InstanceContainer;
    public bool HideInstancesInHierarchy;

    public event Action<RuntimePerk> OnAcquirePerk;
    public event Action<RuntimePerk> OnRemovePerk;

    /// <summary>
    /// Maps an exclusive group key to the one perk holding it, so acquiring another perk of that
    /// group can evict the old one.
    /// </summary>
    private Dictionary<string, StaticDataPerk> _perkByExclusiveKey;
    /// <summary>
    /// A perk is present here only while it has at least one instance. Ult and Can perks may stack
    /// several instances; other perks get one.
    /// </summary>
    private Dictionary<StaticDataPerk, HashSet<RuntimePerk>> _instancesByPerk;
    private Dictionary<StaticDataPerk, ComponentIndex> _componentIndex;
    
    /// <summary>
    /// Enumerates the live dictionary keys, so perks must not be acquired or removed while a caller
    /// iterates it.
    /// </summary>
    public IEnumerable<StaticDataPerk> AcquiredPerks => _instancesByPerk.Keys;

    void Awake()
    {
        Instance = this;
        if (!InstanceContainer)
        {
            InstanceContainer = transform;
        }
        _perkByExclusiveKey = new Dictionary<string, StaticDataPerk>();
        _instancesByPerk = new Dictionary<StaticDataPerk, HashSet<RuntimePerk>>();
        _componentIndex = new Dictionary<StaticDataPerk, ComponentIndex>();
    }
    
    /// <summary>
    /// 卸下（但不解锁）指定的技能实例：销毁 Prefab，清理运行时索引与业务组件。
    /// </summary>
    public void RemovePerk(RuntimePerk instance)
    {
        // Handlers run first, while the instance GameObject and its bookkeeping still exist.
        foreach (IPerkRemoveHandler handler in instance.Object.GetComponents<IPerkRemoveHandler>())
        {
            handler.OnRemovePerk();
        }

        // 广播移除事件（在组件 Destroy 之前）
        OnRemovePerk?.Invoke(instance);

        // The dictionary indexer throws KeyNotFoundException if the instance's perk is not held.
        var group = _instancesByPerk[instance.StaticData];
        group.Remove(instance);

        // Per-perk bookkeeping is cleared only when the last instance goes. Removing one of two
        // stacked ult instances keeps the perk held.
        if (group.Count == 0)
        {
            StaticDataPerk perk = instance.StaticData;
            _instancesByPerk.Remove(perk);
            if (perk.Exclusive)
            {
                _perkByExclusiveKey.Remove(perk.ExclusiveGroupKey);
            }

            _componentIndex.Remove(perk);
        }
        // IMPORTANT 解除对象引用
        UnityEngine.Object.Destroy(instance.Object);
    }
    /// <summary>
    /// 按 SO 引用卸下该技能的所有运行时实例（若没有则无操作），不解锁。
    /// </summary>
    public void RemovePerk(StaticDataPerk perk)
    {
        if (!_instancesByPerk.TryGetValue(perk, out HashSet<RuntimePerk> group))
        {
            return;
        }
        // ToArray 避免迭代时修改集合
        foreach (RuntimePerk instance in group.ToArray())
        {
            RemovePerk(instance);
        }
    }
    

    /// <summary>
    /// 获得技能的逻辑。
    /// 如果之前已经获得过则拒绝获取
    /// </summary>
    public void AcquirePerk(StaticDataPerk perk)
    {
        // A held perk is refused unless it is an ult or of type Can; those gain another instance.
        if (_instancesByPerk.ContainsKey(perk))
        {
            if (
                !perk.IsUlt()
                && perk.Type!=PerkType.Can)
            {
                Debug.LogWarning($"此 perk {perk} 之前已经获得过");
                return;
            }
            
        }
        
        // An exclusive perk first removes every instance of the perk currently holding its group
        // key.
        if (perk.Exclusive&&
            _perkByExclusiveKey.TryGetValue(perk.ExclusiveGroupKey, out StaticDataPerk existing))
        {
            RemovePerk(existing);
        }

        GameObject instanceGo = Instantiate(perk.RuntimeLogic, InstanceContainer);

        if (HideInstancesInHierarchy)
        {
            instanceGo.hideFlags = HideFlags.HideInHierarchy;
        }

        RuntimePerk instance = new RuntimePerk
        {
            StaticData = perk,
            Object = instanceGo
        };

        if (!_instancesByPerk.TryGetValue(perk, out HashSet<RuntimePerk> group))
        {
            group = new HashSet<RuntimePerk>();
            _instancesByPerk[perk] = group;
        }
        group.Add(instance);

        if (perk.Exclusive)
        {
            _perkByExclusiveKey[perk.ExclusiveGroupKey] = perk;
        }

        // Each new instance GameObject is fed into the perk's ComponentIndex, which later answers
        // TryGetPerkLogic.
        if (!_componentIndex.TryGetValue(perk, out ComponentIndex index))
        {
            index = new ComponentIndex();
            _componentIndex[perk] = index;
        }
        index.AddGameObject(instanceGo);
        
        // 通知实例的 GameObject 上所有实现了 IPerkAcquireHandler 接口的组件
        foreach (IPerkAcquireHandler handler in instance.Object.GetComponents<IPerkAcquireHandler>())
        {
            handler.OnAcquirePerk();
        }
        
        // 广播获取事件
        OnAcquirePerk?.Invoke(instance);
        
        // Besides the local event, the acquisition is also published on the shared event channel
        // bus with the perk's static data.
        EventChannelBus.Instance.EventChannelLib.OnAcquirePerk.Trigger(instance.StaticData);
    }

    // 通过 id 查询 Perk 实例上挂载的目标组件（Perk Logic）
    // result 是 runtimePerk.Object.GetComponent<T>(); 的结果：如果没有 perk 或者没有该组件就返回 null
    public bool TryGetPerkLogic<T>(int id,out T result)
    {
        result = default;
        // An id that DataStorePerk does not know, or a perk that is not held, returns false with
        // result left at default.
        StaticDataPerk perk = DataStorePerk.GetPerk(id);
        if (!perk)
        {
            return false;
        }
        if (!_componentIndex.TryGetValue(perk, out ComponentIndex index))
        {
            return false;
        }
        result = index.GetComponent<T>();
        return result!=null;
    }
    
    public bool HasPerk(int id)
    {
        StaticDataPerk perk = DataStorePerk.GetPerk(id);
        return perk && HasPerk(perk);
    }

    public bool HasPerk(StaticDataPerk perk)
    {
        return _instancesByPerk.ContainsKey(perk);
    }

    public bool CanAcquire(StaticDataPerk perk)
    {
        // 前置条件检查
        List<string> prerequisiteKeys = new List<string>();

        // Pool of satisfied keys: each held perk contributes its own PerkKey and its
        // ProvideGroupKeys.
        foreach (StaticDataPerk acquiredPerk in AcquiredPerks)
        {
            string perkKey = acquiredPerk.PerkKey;
            string[] providedGroupKeys = acquiredPerk.ProvideGroupKeys;
            prerequisiteKeys.Add(perkKey);
            prerequisiteKeys.AddRange(providedGroupKeys);
        }
        
        foreach (string prerequisiteKey in perk.PrerequisiteKeys)
        {
            // Each matched key is taken out of the pool, so a prerequisite listed twice needs two
            // providers. Requiring A, A while only one held perk supplies A fails.
            if (prerequisiteKeys.Contains(prerequisiteKey))
            {
                prerequisiteKeys.Remove(prerequisiteKey);
            }
            else
            {
                return false;
            }
        }
        
        // 绕行条件检查
        // 遍历已拥有的 Perk，检查它们的 BypassKeys 是否包含该Perk的 Key
        var allBypassKeysInAcquiredPerks = AcquiredPerks.SelectMany(
            acquiredPerk =>
            {
                // Perks without BypassKeys contribute nothing instead of failing.
                var keys = acquiredPerk.BypassKeys;
                return keys ?? Enumerable.Empty<string>();
            });
        
        var bypassedKeys = allBypassKeysInAcquiredPerks.ToHashSet(); // 集合需要的高级功能
        //  检查绕行条件：当前被检查的 Perk 是否被任何一个已拥有的 Perk “绕行”了
        if (bypassedKeys.Contains(perk.PerkKey))
        {
            return false;
        }

        return true;
    }

    public StaticDataPerk GetExclusivePerk(string exclusiveGroupKey)
    {
        // Returns null when no held perk claims the key.
        if (_perkByExclusiveKey.TryGetValue(exclusiveGroupKey, out StaticDataPerk did))
        {
            return did;
        }

        return null;
    }
}
