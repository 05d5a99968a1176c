/*
 * Manages a level section built from child segments. Init gets or creates the "Maps" spawn pool,
 * collects the child transforms found by the part name "Segment", and initialises the segments
 * tagged Inlet with a block amount of zero. ActivateTrigger rescans the segments and forces the
 * next-map load for each one whose load trigger a given z has reached. DespawnMapSegment asks the
 * segments to despawn themselves, and GenerateMode spawns a drop at a given position.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// 每个关卡的基本分段，由多个关卡片段组成
/// </summary>
public class MapSection : MonoBehaviour {
	const string fileParent						= "Assets/Resources/";
	const string mapLevelPath					= "Prefabs/Maps/";
	const string fileExtension					= ".prefab";

	const int trigger_box_sizeZ					= 5;

	public WorldType worldType;
		
	[HideInInspector]
	public Transform[] segments;

	Vector3 levelPosition;
	
	SpawnPool mapsPool;
	
	[HideInInspector]
	public string mapBlockPath						= "Prefabs/MapScenes/";
	[HideInInspector]
	public string mapBlockName						= "Blck_";
	[HideInInspector]
	public string mapBlockProp						= "BG_Town_Props";
	[HideInInspector]
	public string mapPropsPath						= "Prefabs/MapScenes/";

	string mapsPoolName						= "Maps";
	string mapSegmentName					= "Segment";

	public void Init()
	{		
		InitMapsPool();
		InitMapSegment();
		InitMapSegmentInlet();
	}

	void InitMapsPool()
	{
		InitPool(ref mapsPool, mapsPoolName);
	}

	void InitPool(ref SpawnPool pool, string poolName)
	{
		// Only an unset pool is filled, and a pool already registered under the same name is
		// reused rather than created a second time.
		if (pool == null)
		{
			if (!PoolManager.Pools.ContainsKey(poolName))
			{
				pool = PoolManager.Pools.Create(poolName);
			}
			else
			{
				pool = PoolManager.Pools[poolName];
			}
		}
	}

	void InitMapSegment()
	{
		segments = GenericHelper.FindChildrenByPartName(transform, mapSegmentName, true);
	}

	void InitMapSegmentInlet()
	{
		foreach(var seg in segments)
		{
			MapSegment seg_script = seg.GetComponent<MapSegment>();
			if (seg_script.segmentTag == MapSegment.SegmentState.Inlet)
			{
				seg_script.Init(0);
			}
		}

	}

	public void DespawnMapSegment()
	{
		if(segments.Length == 1)
		{
			MapSegment seg_script = segments[0].GetComponent<MapSegment>();
			seg_script.DespawnOwnerSegment();
		}
		else
		{
			
			foreach(var seg in segments)
			{
				MapSegment seg_script = seg.GetComponent<MapSegment>();
				seg_script.DespawnOwnerSegment();
			}
	   }
	}
	
	public void ActivateTrigger(float bonusLastZ)
	{
		InitMapSegment();
		int passedIndex = -1;

		for(int i = 0; i < segments.Length; i++)
		{
			MapSegment seg_script = segments[i].GetComponent<MapSegment>();
			Vector3 p = seg_script.nextMapsLoadTriggerGO.gameObject.transform.position;
			// A segment counts as reached once bonusLastZ is within trigger_box_sizeZ (5) of its
			// trigger or beyond it. A trigger at z = 100 fires for bonusLastZ 96 but not for 95.
			if(bonusLastZ > p.z - trigger_box_sizeZ)
			{
				if(i > passedIndex)
				{
					passedIndex = i;
				}
				segments[i].GetComponent<MapSegment>().PassiveMapLoad();
			}
		}
	}

	public void GenerateMode(Vector3 relivePosition)
	{
		DropData	dropData = null;
		// Each of the four listed world types looks up the same drop entry.
		if(worldType == WorldType.ShooterMode)
		{
			dropData  = Database.instance.dropDB.getDropData("DP_3d");
		}
		else if(worldType == WorldType.ParkourMode)
		{
			dropData  = Database.instance.dropDB.getDropData("DP_3d");
		}
		else if(worldType == WorldType.LandscapeScroll)
		{
			dropData  = Database.instance.dropDB.getDropData("DP_3d");
		}
		else if(worldType == WorldType.BonusMode)
		{
			dropData  = Database.instance.dropDB.getDropData("DP_3d");
		}

		GameObject dropPrefab = Resources.Load<GameObject>(dropData.prefab);
		GameObject obj_clone  = Instantiate(dropPrefab)  as  GameObject;
		obj_clone.transform.position = relivePosition;
		// The spawned clone gets a SelfDestroy component, and its Drop script receives the data it
		// was loaded from.
		obj_clone.AddComponent<SelfDestroy>();
		Drop dropScript  = obj_clone.GetComponent<Drop>();
		dropScript.dropData = dropData;
		dropPrefab = null;
	}
	
}
