using System.Collections;
using System.Linq;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Spawns and kills effects, bullets and other short-lived objects through one PoolManager pool,
/// so their copies are reused instead of made and destroyed each time.
/// </summary>
public static class Spawner
{
    const string kPoolName = "Spawner";

    /// <summary>
    /// The pool is made on first use, as MapSection makes its own, unless the scene has one by
    /// that name.
    /// </summary>
    static SpawnPool Pool
    {
        get
        {
            if (!PoolManager.Pools.ContainsKey(kPoolName))
            {
                return PoolManager.Pools.Create(kPoolName);
            }
            return PoolManager.Pools[kPoolName];
        }
    }

    /// <summary>
    /// Spawns a prefab the pool already holds, found by its name.
    /// </summary>
    public static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation)
    {
        return Pool.Spawn(prefabName, position, rotation).gameObject;
    }

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return Pool.Spawn(prefab.transform, position, rotation).gameObject;
    }

    /// <summary>
    /// Spawns the prefab as a child of parent.
    /// </summary>
    public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
    {
        return Pool.Spawn(prefab.transform, position, rotation, parent).gameObject;
    }

    /// <summary>
    /// Gives a spawned object back to the pool; one already given back stays there for the next
    /// Spawn, and anything the pool did not make is destroyed.
    /// </summary>
    public static void Kill(GameObject go)
    {
        SpawnPool pool = Pool;
        if (pool.IsSpawned(go.transform))
        {
            pool.Despawn(go.transform);
        }
        else if (!pool.prefabPools.Values.Any(p => p.despawned.Contains(go.transform)))
        {
            Object.Destroy(go);
        }
    }

    /// <summary>
    /// Kills the object after delay seconds; run it as a coroutine.
    /// </summary>
    public static IEnumerator Kill(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        Kill(go);
    }
}
