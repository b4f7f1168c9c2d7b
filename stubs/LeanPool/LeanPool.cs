// Stand-in for Lean Pool (Lean.Pool): LeanPool, LeanGameObjectPool and IPoolable; real reuse of despawned clones, no preloading.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Lean.Pool
{
    public interface IPoolable
    {
        void OnSpawn();

        void OnDespawn();
    }

    public static class LeanPool
    {
        // Each spawned clone that is live now, with the pool it came from.
        public static Dictionary<Object, LeanGameObjectPool> Links = new Dictionary<Object, LeanGameObjectPool>();

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            if (prefab == null)
            {
                Debug.LogError("Attempting to spawn a null prefab.");
                return null;
            }

            LeanGameObjectPool pool = null;
            if (!LeanGameObjectPool.TryFindPoolByPrefab(prefab, ref pool))
            {
                var go = new GameObject("LeanPool (" + prefab.name + ")");
                pool = go.AddComponent<LeanGameObjectPool>();
                pool.Prefab = prefab;
                LeanGameObjectPool.Register(pool);
            }

            var clone = pool.Spawn(position, rotation, parent);
            if (clone != null)
            {
                Links[clone] = pool;
            }

            return clone;
        }

        public static void Despawn(GameObject clone, float delay = 0f)
        {
            if (clone == null)
            {
                Debug.LogWarning("You're attempting to despawn a null gameObject.");
                return;
            }

            LeanGameObjectPool pool = null;
            if (Links.TryGetValue(clone, out pool) && pool != null)
            {
                Links.Remove(clone);
                pool.Despawn(clone, delay);
                return;
            }

            Links.Remove(clone);
            if (LeanGameObjectPool.TryFindPoolByClone(clone, ref pool))
            {
                pool.Despawn(clone, delay);
                return;
            }

            Debug.LogWarning("You're attempting to despawn " + clone.name + ", but it wasn't spawned from a pool, so it will be destroyed instead.");
            Object.Destroy(clone, delay);
        }

        // The clone stays as it is but is no longer managed by its pool.
        public static void Detach(GameObject clone, bool unlink = true)
        {
            if (clone == null)
            {
                return;
            }

            LeanGameObjectPool pool = null;
            if (Links.TryGetValue(clone, out pool) || LeanGameObjectPool.TryFindPoolByClone(clone, ref pool))
            {
                if (unlink)
                {
                    Links.Remove(clone);
                }

                if (pool != null)
                {
                    pool.Detach(clone);
                }

                return;
            }

            Debug.LogWarning("You're attempting to detach " + clone.name + ", but it wasn't spawned from a pool.");
        }
    }

    public class LeanGameObjectPool : MonoBehaviour
    {
        private sealed class Delay
        {
            public GameObject Clone;
            public float Life;
        }

        private static readonly List<LeanGameObjectPool> Instances = new List<LeanGameObjectPool>();

        /// <summary>
        /// Prefab is the only setting of this stub's pool; Lean Pool's LeanGameObjectPool also has
        /// preload, capacity, recycle and persist settings, so here spawning never preloads, never
        /// refuses for a full pool and never recycles a live clone.
        /// </summary>
        public GameObject Prefab;

        [NonSerialized] private List<GameObject> _spawned = new List<GameObject>();
        [NonSerialized] private List<GameObject> _despawned = new List<GameObject>();
        [NonSerialized] private List<Delay> _delays = new List<Delay>();

        public static bool TryFindPoolByPrefab(GameObject prefab, ref LeanGameObjectPool foundPool)
        {
            Instances.RemoveAll(p => p == null);
            foreach (var pool in Instances)
            {
                if (pool.Prefab == prefab)
                {
                    foundPool = pool;
                    return true;
                }
            }

            return false;
        }

        internal static bool TryFindPoolByClone(GameObject clone, ref LeanGameObjectPool foundPool)
        {
            Instances.RemoveAll(p => p == null);
            foreach (var pool in Instances)
            {
                if (pool._spawned.Contains(clone))
                {
                    foundPool = pool;
                    return true;
                }
            }

            return false;
        }

        internal static void Register(LeanGameObjectPool pool)
        {
            if (!Instances.Contains(pool))
            {
                Instances.Add(pool);
            }
        }

        protected virtual void OnEnable()
        {
            Register(this);
        }

        protected virtual void OnDisable()
        {
            Instances.Remove(this);
        }

        protected virtual void OnDestroy()
        {
            Instances.Remove(this);
            foreach (var clone in _spawned)
            {
                if (LeanPool.Links.TryGetValue(clone, out var pool) && pool == this)
                {
                    LeanPool.Links.Remove(clone);
                }
            }
        }

        protected virtual void Update()
        {
            for (int i = _delays.Count - 1; i >= 0; i--)
            {
                if (i >= _delays.Count)
                {
                    continue;
                }

                var delay = _delays[i];
                delay.Life -= Time.deltaTime;
                if (delay.Life > 0f)
                {
                    continue;
                }

                _delays.RemoveAt(i);
                if (delay.Clone != null)
                {
                    LeanPool.Links.Remove(delay.Clone);
                    DespawnNow(delay.Clone);
                }
            }
        }

        public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent = null)
        {
            if (Prefab == null)
            {
                Debug.LogWarning("You're attempting to spawn from a pool with a null prefab.");
                return null;
            }

            GameObject clone = null;
            while (_despawned.Count > 0 && clone == null)
            {
                clone = _despawned[_despawned.Count - 1];
                _despawned.RemoveAt(_despawned.Count - 1);
            }

            if (clone == null)
            {
                clone = Instantiate(Prefab, position, rotation, parent);
                clone.name = Prefab.name;
            }
            else
            {
                var t = clone.transform;
                t.SetParent(parent, false);
                t.position = position;
                t.rotation = rotation;
            }

            _spawned.Add(clone);
            clone.SetActive(true);
            foreach (var poolable in Poolables(clone))
            {
                poolable.OnSpawn();
            }

            return clone;
        }

        public void Despawn(GameObject clone, float t = 0f)
        {
            if (clone == null)
            {
                return;
            }

            if (t > 0f)
            {
                foreach (var delay in _delays)
                {
                    if (delay.Clone == clone)
                    {
                        if (t < delay.Life)
                        {
                            delay.Life = t;
                        }

                        return;
                    }
                }

                _delays.Add(new Delay { Clone = clone, Life = t });
                return;
            }

            _delays.RemoveAll(d => d.Clone == clone);
            DespawnNow(clone);
        }

        public void Detach(GameObject clone)
        {
            _spawned.Remove(clone);
            _despawned.Remove(clone);
            _delays.RemoveAll(d => d.Clone == clone);
        }

        private void DespawnNow(GameObject clone)
        {
            if (!_spawned.Remove(clone))
            {
                Debug.LogWarning("You're attempting to despawn " + clone.name + ", but it isn't spawned from this pool.");
                return;
            }

            foreach (var poolable in Poolables(clone))
            {
                poolable.OnDespawn();
            }

            clone.SetActive(false);
            clone.transform.SetParent(transform, false);
            _despawned.Add(clone);
        }

        private static List<IPoolable> Poolables(GameObject clone)
        {
            var result = new List<IPoolable>();
            foreach (var component in clone.GetComponentsInChildren<Component>())
            {
                if (component is IPoolable poolable)
                {
                    result.Add(poolable);
                }
            }

            return result;
        }
    }
}
