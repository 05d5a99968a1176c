/*
 * Fills each placeholder in propGroup with a pooled prop instance through a coroutine queued on
 * WorkLoadQueue. Two end-of-frame waits later, it combines the meshes under this object with
 * RuntimeMeshBatcher. RuntimeMeshBatcher keeps its object references in static fields shared by
 * every MapProps. Each instance therefore saves its own reference dictionary after combining and
 * restores it before uncombining in DespawnProps. DespawnProps also cancels unfinished spawning
 * and returns every spawned prop to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class MapProps : MonoBehaviour 
{
	string mapPropsPath = "Prefabs/MapScenes/";
    string propsPoolName = "Props";

    public Transform[] propGroup;

	SpawnPool propsPool;

    ArrayList propsTransform = new ArrayList();
    IEnumerator spawnProp = null;
    GameObject runtimeMeshBatcherParent = null;

    Dictionary<GameObject, GameObject[]> runtimeMeshBatcherObjectReferences = new Dictionary<GameObject, GameObject[]>();
    
    public void SpawnProps()
    {
        propsTransform.Clear();

        propsPool = PoolManager.Pools[propsPoolName];

        spawnProp = InitSpawn();
        WorkLoadQueue.Share.EnqueueWork(spawnProp);
    }

    IEnumerator InitSpawn()
    {
        foreach(Transform prop in propGroup)
        {
            string propName = prop.name;
            // The last underscore and the text after it are removed, so "Tree_03" resolves to the
            // pooled prefab "Tree".
            propName = propName.Remove(propName.LastIndexOf('_'));
            
            if (propsPool.prefabs.ContainsKey(propName) == false)
            {
                Transform propPrefab = Resources.Load<Transform>(mapPropsPath + propName);

                if (propPrefab != null)
                {
                    // A pool is created once per prop name: preload 3 instances, and cull
                    // despawned instances above 200, at most 10 per pass, with a delay of 100.
                    PrefabPool pool = new PrefabPool(propPrefab);
                    pool.preloadAmount = 3;
                    pool.limitAmount = 50;
                    pool.cullDespawned = true;
                    pool.cullAbove = 200;
                    pool.cullDelay = 100;
                    pool.cullMaxPerPass = 10;

                    propsPool._perPrefabPoolOptions.Add(pool);
                    propsPool.CreatePrefabPool(pool);
                }
            }

            Transform mapProp = propsPool.Spawn(propName);

            if (mapProp != null)
            {
                // With false, the instance's own transform values become its local values under
                // the placeholder instead of keeping its world pose.
                mapProp.SetParent(prop, false);
                mapProp.localScale = Vector3.one;

                propsTransform.Add(mapProp);
            }
        }
		
		// Batching runs only after two end-of-frame waits following the spawn loop.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
        // Mesh combining is skipped when there are no prop placeholders.
        if (propGroup.Length > 0)
        {
            InitRuntimeMeshBatcher();
        }
    }

    void InitRuntimeMeshBatcher()
    {
        int combineMask = LayerMasks.LRMB.Value;
        // The static target is set just before combining, because it is shared by every caller of
        // the batcher.
        RuntimeMeshBatcher.rmbGameObjectOfLayerOrTag = this.gameObject;

        runtimeMeshBatcherParent = RuntimeMeshBatcher.CombineMeshes(
            this.gameObject,
            null,
            true,
            combineMask,
            false,
            true,
            false,
            MeshBatcherGridType.NoGrid,
            0f
        );

        // A reference to this combine's dictionary is kept, because the static field is
        // overwritten by the next MapProps that combines.
        runtimeMeshBatcherObjectReferences = RuntimeMeshBatcher.originalObjectReferences;
    }
	
    public void DespawnProps()
    {
        WorkLoadQueue.Share.CancelWork(spawnProp);

        if(runtimeMeshBatcherParent)
        {
            // This instance's dictionary is restored before uncombining, so its own originals are
            // the ones restored.
            RuntimeMeshBatcher.originalObjectReferences = runtimeMeshBatcherObjectReferences;
            
            RuntimeMeshBatcher.UncombineMeshes(runtimeMeshBatcherParent);
        }

        foreach (Transform prop in propsTransform)
        {
            // Only instances still spawned are returned, so nothing is despawned twice.
            if (propsPool.IsSpawned(prop))
            {
                propsPool.Despawn(prop);
            }
        }

        propsTransform.Clear();
    }
}
