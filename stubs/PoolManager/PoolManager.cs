// Stand-in for PathologicalGames PoolManager: the pools by name (PoolManager.Pools) and a pool's
// prefabs by name (SpawnPool.prefabs).
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>The SpawnPools by name. A pool joins in its Awake and leaves in its OnDestroy.</summary>
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

        /// <summary>A new pool on a new object named poolName + "Pool".</summary>
        public SpawnPool Create(string poolName)
        {
            GameObject owner = new GameObject(poolName + "Pool");
            return owner.AddComponent<SpawnPool>();
        }

        public bool ContainsKey(string poolName)
        {
            DropDestroyed();
            return _pools.ContainsKey(poolName);
        }

        public SpawnPool this[string key]
        {
            get
            {
                DropDestroyed();
                SpawnPool pool;
                if (!_pools.TryGetValue(key, out pool))
                    throw new KeyNotFoundException(string.Format("A Pool with the name '{0}' not found. \nPools={1}", key, string.Join(", ", _pools.Keys)));
                return pool;
            }
        }

        internal void Add(SpawnPool spawnPool)
        {
            if (ContainsKey(spawnPool.poolName))
            {
                Debug.LogError(string.Format("A pool with the name '{0}' already exists. This should only happen if a SpawnPool with this name is added to a scene twice.", spawnPool.poolName));
                return;
            }
            _pools.Add(spawnPool.poolName, spawnPool);
        }

        internal void Remove(SpawnPool spawnPool)
        {
            SpawnPool pool;
            if (_pools.TryGetValue(spawnPool.poolName, out pool) && ReferenceEquals(pool, spawnPool)) _pools.Remove(spawnPool.poolName);
        }

        /// <summary>Pools thrown away without their OnDestroy (the engine reset) are gone too.</summary>
        void DropDestroyed()
        {
            List<string> gone = new List<string>();
            foreach (KeyValuePair<string, SpawnPool> kv in _pools)
                if (kv.Value == null) gone.Add(kv.Key);
            foreach (string key in gone) _pools.Remove(key);
        }
    }

    /// <summary>A pool's prefabs by name.</summary>
    public class PrefabsDict
    {
        readonly Dictionary<string, Transform> _prefabs = new Dictionary<string, Transform>();

        public bool ContainsKey(string prefabName) { return _prefabs.ContainsKey(prefabName); }

        public Transform this[string key]
        {
            get
            {
                Transform prefab;
                if (!_prefabs.TryGetValue(key, out prefab))
                    throw new KeyNotFoundException(string.Format("A Prefab with the name '{0}' does not exist. \nAvailable names: {1}", key, string.Join(", ", _prefabs.Keys)));
                return prefab;
            }
        }

        internal void _Add(string prefabName, Transform prefab) { _prefabs.Add(prefabName, prefab); }
        internal void _Clear() { _prefabs.Clear(); }
    }
}
