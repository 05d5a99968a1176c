/*
 * Builds one map section from a prefab that holds placeholder children. Init first fills each
 * block placeholder with a pooled block instance and has that block spawn its props. It then looks
 * up the configuration named by SolutionName and gives each slot under NpcGroup's spawn groups one
 * event. The event decides whether the slot becomes a barrier or a drop. Finally it queues
 * SpawnEntries on WorkLoadQueue, which loads and places the chosen prefabs asynchronously.
 * DespawnBlock reverses this: it cancels that queued work and returns the blocks to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class MapBlock : MonoBehaviour
{
	const string kMapBlockPath = "Prefabs/MapScenes/";

	const string mapBlockPath = "Prefabs/Maps/";
    const string fileParent = "Assets/Resources/";
    const string fileExtension = ".prefab";

    IEnumerator spawnEntryObject = null;

    string mapBlockName = "Blck_";
	
	/// <summary>
	/// Spawned block instances are kept here so DespawnBlock can hand each one back to the "Maps"
	/// pool.
	/// </summary>
	ArrayList blockTransform = new ArrayList();

    public string SolutionName;
    public GameObject NpcGroup;

    /// <summary>
    /// Slot-to-data maps are filled by SpawnEntriesInGame during Init and read later by the queued
    /// SpawnEntries coroutine. Init clears them first, so a second Init does not keep entries from
    /// the previous run.
    /// </summary>
    Dictionary<Transform, BarrierData> barrierDic = new Dictionary<Transform, BarrierData>();
    Dictionary<Transform, DropData> dropDic = new Dictionary<Transform, DropData>();

    /// <summary>
    /// Non-persistent barriers and every spawned drop are added to these lists as they are
    /// instantiated.
    /// </summary>
    List<GameObject> barrierSegment = new List<GameObject>();
    List<GameObject> dropSegment = new List<GameObject>();

    Transform barrierGroup;
    Transform neutralGroup;

	MapScript mapRootScript;


	SpawnPool spawnPool;

    public void Init(MapScript ms, Transform bg, Transform ng)
    {
        barrierGroup = bg;
        neutralGroup = ng;
        barrierDic.Clear();
        dropDic.Clear();

		mapRootScript = ms;

		// Blocks are spawned before the configuration lookup, so they appear even when the
		// configuration is missing and Init returns early.
		InitSpawnBlock();

        MapBlockData mapBlockData;
        GameDataMng.GameInfo.mapBlockData.TryGetValue(SolutionName, out mapBlockData);

		if(mapBlockData == null)
		{
			Debug.Log("没有发现配置方案:" + SolutionName);
			return ;
		}


		if(NpcGroup)
		{
            foreach (Transform spawnGroup in NpcGroup.transform)
			{
				string groupName = spawnGroup.name;
				// The first six characters are stripped and the remainder is parsed as the event
				// index. For example, "abcdef3" gives 3, which selects mapEvent[3]. int.Parse
				// throws if the remainder is not an integer.
				groupName = groupName.Remove(0, 6);
				int index = int.Parse(groupName);

                SpawnEntriesInGame(spawnGroup, mapBlockData.mapEvent[index]);
			}
		}

        // The reference is stored so DespawnBlock can cancel this coroutine if the block goes away
        // before it finishes.
        spawnEntryObject = SpawnEntries();
        WorkLoadQueue.Share.EnqueueWork(spawnEntryObject);
    }

	void InitSpawnBlock()
	{       
        Transform[] blockGroup = GenericHelper.FindChildrenInSameParentByPartName(this.transform, mapBlockName, true);
		spawnPool = PoolManager.Pools["Maps"];
		foreach(Transform blc in blockGroup)
		{
			string name = blc.name;
			// The last underscore and everything after it are removed to get the prefab name, so
			// "Blck_Twn_01" becomes "Blck_Twn". Several placeholders can therefore share one
			// pooled prefab.
			name = name.Remove(name.LastIndexOf('_'));

			// A pool is created only the first time a prefab name is seen; later placeholders with
			// the same name reuse it.
			if(spawnPool.prefabs.ContainsKey(name) == false)
			{
                Transform mapBlock = Resources.Load<Transform>(kMapBlockPath + name);
                if (mapBlock != null)
                {
					// Pool settings: preload 2 instances, cap at 20 live instances, and cull
					// despawned instances above 50, at most 5 per pass, with a delay of 200.
					PrefabPool pool = new PrefabPool(mapBlock);
					pool.preloadAmount = 2;
					pool.limitInstances = true;
					pool.limitAmount = 20;
					pool.cullDespawned = true;
					pool.cullAbove = 50;
					pool.cullDelay = 200;
					pool.cullMaxPerPass = 5;

                    spawnPool._perPrefabPoolOptions.Add(pool);
                    spawnPool.CreatePrefabPool(pool);
                }
                else
                {
					Debug.Log(kMapBlockPath + name + " is load fail!");
                }
			}
			
			Transform block = spawnPool.Spawn(name);
			
			if(block != null)
			{
				// The local transform is reset so the block sits exactly on its placeholder's
				// position, rotation and scale.
				block.parent = blc;
				block.localPosition = Vector3.zero;
				block.localRotation = Quaternion.identity;
				block.localScale = Vector3.one;
				
				blockTransform.Add(block);

				block.GetComponent<MapProps>().SpawnProps();
			}
			else
			{
				Debug.Log(name + " is not be found!");
			}
		}
	}

	public void DespawnBlock()
	{
        WorkLoadQueue.Share.CancelWork(spawnEntryObject);

		foreach(Transform block in blockTransform)
		{
			// Entries that are already destroyed, or already returned to the pool, are skipped, so
			// each instance is despawned at most once.
			if(block != null && spawnPool.IsSpawned(block))
			{
				// Props are despawned before their block, while the block's MapProps component is
				// still reachable.
				block.GetComponent<MapProps>().DespawnProps();

                spawnPool.Despawn(block);
			}
		}

		blockTransform.Clear();
	}

    void SpawnEntriesInGame(Transform spawnGroup, MapEvent map_event)
    {	
		foreach(Transform slot in spawnGroup)
		{   
			// Each slot draws one event; -1 means the slot gets nothing.
			int eventIndex = map_event.GetOneEvent();
			if(eventIndex == -1)
				continue;
          
            if (map_event.GetEventType(eventIndex) == true)
            {
                BarrierData barrier = Database.instance.barrierDB.getBarrierData(map_event.GetEventName(eventIndex));

                if (barrier != null )
                {
                    // A slot that already has a barrier keeps its first entry, and the repeat is
                    // only logged.
                    if (barrierDic.ContainsKey(slot))
                    {
                        Debug.LogError(slot + " : " + barrier.name + " 又重复了！");
                    }
                    else
                    {
                        barrierDic.Add(slot, barrier);
                    }
                }
            }
            else
            {
                DropData drop = Database.instance.dropDB.getDropData(map_event.GetEventName(eventIndex));

                if (drop != null)
                {
                    dropDic.Add(slot, drop);
                }
            }
		}
	}

    IEnumerator SpawnEntries()
    {
        // The first yield pushes all loading past the call that enqueued this coroutine.
        yield return null;

        if (barrierGroup != null)
        {
            foreach (KeyValuePair<Transform, BarrierData> pair in barrierDic)
            {
                // Each prefab is loaded asynchronously and the coroutine waits for the request. A
                // load that returns no asset skips that slot without instantiating anything.
                ResourceRequest barrier_request = Resources.LoadAsync<GameObject>(pair.Value.prefab);

                yield return barrier_request;

                if (barrier_request.asset != null)
                {
                    GameObject go = GameObject.Instantiate(barrier_request.asset, pair.Key.position, pair.Key.rotation) as GameObject;
                
                    Barrier bb = go.GetComponent<Barrier>();
                
                    if (bb != null)
                    {
                        bb.barrierData = pair.Value;
                    }

                    // Barriers with a liveTime above 0.1 are parented to MapManager's transform
                    // instead of barrierGroup, and they are not recorded in barrierSegment.
                    if(bb.barrierData.liveTime > 0.1)//活的
                    {
                        go.transform.parent = MapManager.Share.transform;
                    }
                    else
                    {
                        go.transform.parent = barrierGroup;
                        barrierSegment.Add(go);
                    }
                    
                    //设置具有贝塞尔定位属性的单位 的曲线参数
                    if (bb.calculateBezier)
                    {
                        // The slot position is converted to a parameter on the map curve, and the
                        // curve length at that parameter is stored on the barrier.
                        float time = mapRootScript.GetTargetTime(pair.Key.position, 0, 1);

                        bb.bezierLength = mapRootScript.GetLength(time);
                        bb.bezierScript = mapRootScript;
                    }
                
                    // Yielding after each instance spreads instantiation across iterations instead
                    // of doing it all at once.
                    yield return null;
                }
            }
        }

	
		if(neutralGroup != null)
		{
            foreach (KeyValuePair<Transform, DropData> pair in dropDic)
            {
                ResourceRequest drop_request = Resources.LoadAsync<GameObject>(pair.Value.prefab);

                yield return drop_request;

                if (drop_request.asset != null)
                {
                    GameObject go = GameObject.Instantiate(drop_request.asset, pair.Key.position, pair.Key.rotation) as GameObject;

                    go.transform.parent = neutralGroup;

                    dropSegment.Add(go);

                    Drop dp = go.GetComponent<Drop>();

                    dp.dropData = pair.Value;

                    //设置具有贝塞尔定位属性的单位 的曲线参数
                    if (dp.calculateBezier)
                    {
                        float time = mapRootScript.GetTargetTime(pair.Key.position, 0, 1);
                        
                        dp.bezierLength = mapRootScript.GetLength(time);

                        Vector3 spline_position = mapRootScript.GetPoint(time);

                        Quaternion spline_rotation = mapRootScript.GetDirection(time);

                        Vector3 spline_right_direction = spline_rotation * Vector3.right;

                        // The drop's offset from the curve is the distance from the curve point to
                        // the slot. It is signed by which side of the curve the slot lies on:
                        // positive when the offset points along the curve's right vector. A slot 3
                        // units to the left gives -3.
                        Vector3 spline_terrain_vector = pair.Key.position - spline_position;

                        dp.bezierDistance = spline_terrain_vector.magnitude;
                        dp.bezierDistance *= (Vector3.Dot(spline_right_direction, spline_terrain_vector) > 0 ? 1f :  -1f );
                    }
                    
                    yield return null;   
                }
            }
        }
    }

}
