/*
 * Wraps LeanPool as static calls: Spawn passes a null parent, Despawn forwards an optional delay,
 * Detach passes true, and two checks tell whether a GameObject belongs to a pool.
 */
using Lean.Pool;
using UnityEngine;

public static class AlraroPool
{
	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return LeanPool.Spawn(prefab, position, rotation, null);
	}

	public static void Despawn(GameObject go, float delay = 0f)
	{
		LeanPool.Despawn(go, delay);
	}

	public static void Detach(GameObject go)
	{
		LeanPool.Detach(go, true);
	}

	/// <returns>
	/// go 是否由 Pool 生成
	/// </returns>
	public static bool IsPoolSpawnedActiveGo(this GameObject go)
	{
		// True when LeanPool.Links holds an entry for go; the pool found is not used.
		if (LeanPool.Links.TryGetValue(go, out var pool))
		{
			return true;
		}

		return false;
	}

	public static bool IsPoolObj(GameObject go)
	{
		return go.GetComponent<IPoolable>() != null;
	}
}
