// Stand-in for PathologicalGames SpawnPool: a pool of instances of its prefabs, kept under the pool's
// object. Spawn reuses a despawned instance of the prefab (or makes one), activates it and sends it
// OnSpawned; Despawn sends OnDespawned, deactivates it and keeps it for the next Spawn.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        /// <summary>The name in PoolManager.Pools; by default the object's name without "Pool".</summary>
        public string poolName = "";

        /// <summary>Whether instances stay where they are put instead of under the pool's object.</summary>
        public bool dontReparent = false;

        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        public PrefabsDict prefabs = new PrefabsDict();

        readonly List<PrefabPool> _prefabPools = new List<PrefabPool>();
        readonly List<Transform> _spawned = new List<Transform>();

        /// <summary>The transform instances are kept under.</summary>
        public Transform group { get; private set; }

        /// <summary>The prefab pools by prefab name.</summary>
        public Dictionary<string, PrefabPool> prefabPools
        {
            get
            {
                Dictionary<string, PrefabPool> dict = new Dictionary<string, PrefabPool>();
                foreach (PrefabPool pool in _prefabPools) dict[pool.prefab.name] = pool;
                return dict;
            }
        }

        void Awake()
        {
            group = transform;
            if (poolName == "")
            {
                poolName = group.name.Replace("Pool", "");
                poolName = poolName.Replace("(Clone)", "");
            }
            PoolManager.Pools.Add(this);
            // The prefab pools set in the inspector (a view) are made and preloaded here.
            foreach (PrefabPool pool in _perPrefabPoolOptions) CreatePrefabPool(pool);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
            _spawned.Clear();
            _prefabPools.Clear();
            prefabs._Clear();
        }

        /// <summary>Adds a prefab pool and makes its preloaded instances.</summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (GetPrefabPool(prefabPool.prefab) != null)
                throw new System.Exception(string.Format("Prefab '{0}' is already in  SpawnPool '{1}'. Prefabs can be in more than 1 SpawnPool but cannot be in the same SpawnPool twice.", prefabPool.prefab, poolName));
            prefabPool.spawnPool = this;
            _prefabPools.Add(prefabPool);
            prefabs._Add(prefabPool.prefab.name, prefabPool.prefab);
            prefabPool.PreloadInstances();
        }

        PrefabPool GetPrefabPool(Transform prefab)
        {
            foreach (PrefabPool pool in _prefabPools)
                if (pool.prefabGO == prefab.gameObject) return pool;
            return null;
        }

        /// <summary>An instance of the named prefab; null (with an error logged) when the pool has no
        /// prefab of that name.</summary>
        public Transform Spawn(string prefabName)
        {
            return Spawn(prefabName, Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            if (!prefabs.ContainsKey(prefabName))
            {
                Debug.LogError(string.Format("SpawnPool {0}: a Prefab with the name '{1}' does not exist.", poolName, prefabName));
                return null;
            }
            return Spawn(prefabs[prefabName], pos, rot, null);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefab, pos, rot, null);
        }

        /// <summary>An instance of the prefab at pos and rot, under parent (or the pool's object); a
        /// prefab new to the pool gets its own prefab pool. Null when the prefab pool's limit is reached.</summary>
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            PrefabPool prefabPool = GetPrefabPool(prefab);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab);
                CreatePrefabPool(prefabPool);
            }
            Transform inst = prefabPool.SpawnInstance(pos, rot);
            if (inst == null) return null;
            if (parent != null) inst.parent = parent;
            else if (!dontReparent && inst.parent != group) inst.parent = group;
            _spawned.Add(inst);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        /// <summary>Sends OnDespawned, deactivates the instance and puts it back under the pool's object.</summary>
        public void Despawn(Transform instance)
        {
            bool despawned = false;
            foreach (PrefabPool pool in _prefabPools)
            {
                if (pool._spawned.Contains(instance))
                {
                    despawned = pool.DespawnInstance(instance, true);
                    break;
                }
                if (pool._despawned.Contains(instance))
                {
                    Debug.LogError(string.Format("SpawnPool {0}: {1} has already been despawned. You cannot despawn something more than once!", poolName, instance.name));
                    return;
                }
            }
            if (!despawned)
            {
                Debug.LogError(string.Format("SpawnPool {0}: {1} not found in SpawnPool", poolName, instance.name));
                return;
            }
            _spawned.Remove(instance);
        }

        public bool IsSpawned(Transform instance)
        {
            return _spawned.Contains(instance);
        }
    }
}
