/*
 * Spawns and removes visual effects through one scene instance that the static methods reach via
 * _instance. SpawnEffect maps a pointer's Id to a prefab, and either takes it from a Lean pool
 * under this object or instantiates it freely. It then attaches the effect to a follow target or
 * places it. Despawn follows the same pool-or-destroy split.
 */
using Lean.Pool;
using UnityEngine;

public class VfxManager : MonoBehaviour
{
    public VfxPtrLib VfxPtrLib;
    public VfxPrefabLib VfxPrefabLib;
    
    private static VfxManager _instance;
    
    public static VfxPtrLib PtrLib => _instance.VfxPtrLib;
    
    private void Awake()
    {
        // Every static member goes through this field, so this Awake must run before any call to
        // PtrLib or SpawnEffect.
        _instance = this;
        // 由于全局静态方法传入的是绝对坐标, 所以这里需要将子物体归零, 修正位置偏移
        this.transform.position = Vector3.zero;
    }

    /// <summary>
    /// 用于从一个中心点派生出一个特效；如烟雾、各种粒子
    /// </summary>
    public static VfxObject SpawnEffect(VfxPtrSO ptr, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        if (!ptr)
        {
            Debug.LogError("ptr is null");
            return null;
        }
        
        // Id is used directly as an index into the prefab array, so pointer ids and array order
        // must match.
        var prefab = _instance.VfxPrefabLib.Arr[ptr.Id];
        GameObject newGameObject;
        if (prefab.GetComponent<VfxObject>().UsePoolLogic)
        {
            newGameObject = LeanPool.Spawn(prefab, position, rotation, null);
            LeanGameObjectPool pool = null;
            LeanGameObjectPool.TryFindPoolByPrefab(prefab, ref pool);
            // Only a pool that has no parent yet is moved under the manager; pools already placed
            // elsewhere stay where they are.
            if (pool && !pool.transform.parent)
            {
                pool.transform.SetParent(_instance.transform);
            }
            newGameObject.transform.parent = _instance.transform;
        }
        else
        {
            newGameObject = Instantiate(prefab, position, rotation);
        }
        
        var effectController = newGameObject.GetComponent<VfxObject>();
        if (!effectController)
        {
            Debug.LogError("Effect prefab 上必须有 VfxObject 脚本: " + prefab.name);
            effectController = newGameObject.AddComponent<VfxObject>();
        }
        
        if (parent) // 需要跟随，这个parent代表跟随目标
        {
            effectController.SetupFollow(position, rotation, parent, true);
        }
        else
        {
            // Writes the requested pose again after spawning and any reparenting.
            newGameObject.transform.position = position;
            newGameObject.transform.rotation = rotation;
        }
        
        return effectController;
    }

    public static void Despawn(VfxObject vfxObject)
    {
        // Must match how SpawnEffect created the object: pooled effects go back through
        // AlraroPool, and others are destroyed.
        if (vfxObject.UsePoolLogic)
        {
            AlraroPool.Despawn(vfxObject.gameObject, 0);
            return;
        }

        Destroy(vfxObject.gameObject);
    }
}
