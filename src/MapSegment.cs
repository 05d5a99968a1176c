/*
 * Controls one segment of a branching map and the segments after it. When the player enters this
 * segment's load trigger, PassiveMapLoad initialises every next segment, which registers its
 * MapBlock children. It also records this segment and all the next ones in each next segment's
 * list of previous or unused segments, then despawns the entries in its own list other than
 * itself. So if A leads to B and C and the player later passes B's trigger, A and C are despawned
 * while B stays.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;

public class MapSegment : MonoBehaviour {

	public enum SegmentState
	{
		Inlet,
		Uninit,
		Middle,
		Outlet,
	}

	[HideInInspector]
	public const string mapBlockPath						= "Prefabs/MapScenes/";
	public     string mapBlockName							= "Blck_";
	const int 	kBlockNormalLength							= 30;
	public GameObject[] nextSegments;
	public SegmentState segmentTag;
	public GameObject nextMapsLoadTriggerGO;	
	bool  	isDespawn;
	int		mapblockAmount;
	GameObject 							mGameObject;
	[HideInInspector]
	public List<GameObject> 			preOrUnusedSegments					= new List<GameObject>();
	ArrayList								blockScript						= new ArrayList();
	Dictionary<Transform, BarrierData> 	barrierDic						= new Dictionary<Transform, BarrierData>();
	Dictionary<Transform, DropData> 	dropDic							= new Dictionary<Transform, DropData>();
	List<GameObject>					barrierSegment					= new List<GameObject>();
	List<GameObject>					dropSegment						= new List<GameObject>();
	Transform 							barrierGroup;
	Transform							neutralGroup;	
	MapScript							mapRootScript;
	void Awake()
	{
		mGameObject = gameObject;
		// The trigger child is looked up by name in Awake, so Start can hook its callback and
		// MapSection.ActivateTrigger can read its position.
		nextMapsLoadTriggerGO = GenericHelper.FindChildByName(mGameObject, "NextMapsLoadTrigger" , true);
	}


	void Start()
	{
		if (nextMapsLoadTriggerGO != null)
        {
            nextMapsLoadTriggerGO.GetComponent<TriggerBox>().triggerSignals = OnTriggerMapLoad;            
        }
	}
	
	public void Init(int blockAmount)
	{
		mapblockAmount = blockAmount;
		GameObject levelRoot = transform.root.gameObject;
		mGameObject = gameObject;	
		if(levelRoot != null)
		{
			mapRootScript = levelRoot.GetComponent<MapScript>();
			if(mapRootScript != null)
			{
				barrierGroup  = mapRootScript.m_barrierGroup;
				neutralGroup  = mapRootScript.m_neutralGroup;
			}
		}
		// The dictionaries and the block list are cleared because a segment can be initialised more
		// than once as the player passes.
		dropDic.Clear();
		barrierDic.Clear();
		blockScript.Clear();
		InitBlock();
		// This adds the segment's own GameObject to its list, and DespawnOwnerSegment depends on
		// finding it there.
		SetPreOrUnusedSegments(gameObject, null);

	}	

	void InitBlock()
	{
		Transform[] mapBlockArray = GenericHelper.FindChildrenByPartName(transform, "MapBlock", true);
		foreach(var block in mapBlockArray)
		{
			MapBlock mapblock_script = block.GetComponent<MapBlock>();
			if(mapblock_script == null)
			{
				Debug.Log("缺失mapblock脚本:" + block.name);
				// A block without a MapBlock script ends the loop, so any blocks after it in the
				// array are not registered.
				break;
			}
			blockScript.Add(mapblock_script);
			mapblock_script.Init(mapRootScript, barrierGroup, neutralGroup);
			
		}

	}

	void SetPreOrUnusedSegments(GameObject preSegment, GameObject[] otherSegments)
	{
		if (!preOrUnusedSegments.Contains(preSegment) && preSegment != this)
		{
			preOrUnusedSegments.Add(preSegment);
		}
		if (otherSegments != null)
		{
			foreach (GameObject seg in otherSegments)
			{
				if (!preOrUnusedSegments.Contains(seg) && seg != this)
				{
					preOrUnusedSegments.Add(seg);
				}
			}
		}
	}
	
	public void DespawnOwnerSegment()
	{
		// The segment despawns only if its own GameObject is in its list, which Init puts there,
		// and it has not been despawned already.
		foreach (GameObject seg in preOrUnusedSegments)
		{
			if (seg == this.gameObject && !isDespawn)
			{
				MapSegment seg_script = seg.GetComponent<MapSegment>();
			
				seg_script.DespawnMapSegment();
			}
		}
	}
	
	void DespawnMapSegment()
	{
		isDespawn = true;
		barrierDic.Clear();
		dropDic.Clear();
		foreach (var seg in barrierSegment)
		{
			// Barrier objects whose names contain "Boss" survive the despawn.
			if (seg != null && !seg.name.Contains("Boss"))
			{
				Destroy(seg.gameObject);
			}
		}

		foreach(var seg in dropSegment)
		{
			Destroy(seg.gameObject);
		}

	    foreach (MapBlock mb in blockScript)
        {
            if (mb)
            {
                mb.DespawnBlock();
            }
        }
	}

   	void OnTriggerMapLoad(string sName, GameObject beTrigger)
    {
        // Only objects tagged Player start the load.
        if (beTrigger.transform.CompareTag("Player"))
        {
            PassiveMapLoad();
        }
    }

    public void PassiveMapLoad()
    {
		foreach (GameObject seg in nextSegments)
		{
			if (seg)
			{
				MapSegment seg_script = seg.GetComponent<MapSegment>();
				// Each next segment takes this segment's block amount and is reinitialised, which
				// clears and refills its block list.
				seg_script.Init(mapblockAmount);
				seg_script.SetPreOrUnusedSegments(gameObject, nextSegments);
			}
		}
		ChangeOutlet();
        DespawnPreOrUnusedSegments();
    }
	
	void ChangeOutlet()
	{
		if (segmentTag == SegmentState.Outlet)
		{
			// For an Outlet segment, the root's child named Outlet moves to the x and y of a block
			// found by mapBlockName in this segment, keeping its own z.
			GameObject outlet_GO = GenericHelper.FindChildByName(transform.root.gameObject, "Outlet", true);
			Transform mapblock_TF = GenericHelper.FindChildByPartName(transform, mapBlockName, true);
			if(outlet_GO)
			{
				Vector3 p = outlet_GO.transform.position;
				outlet_GO.transform.position = new Vector3(mapblock_TF.position.x, mapblock_TF.position.y, p.z);
			}
		}
	}

    void DespawnPreOrUnusedSegments()
    {
		foreach (GameObject seg in preOrUnusedSegments)
		{		
			// The segment's own entry is skipped, so the segment that fired the load stays.
			if(seg != gameObject)
			{
				MapSegment mapS_script = seg.GetComponent<MapSegment>();
				mapS_script.DespawnMapSegment();
			}
		}
    }

	public void ShowSegment()
	{
		Transform[] mBlocks = GenericHelper.FindChildrenByPartName(transform, mapBlockName, true);

		foreach(var block in mBlocks)
        {
			string block_name = block.name;
			// Drops the last underscore suffix, so a block named Blck_Town_2 loads
			// Prefabs/MapScenes/Blck_Town. That prefab is then parented under the block with an
			// identity local transform.
			block_name  = block_name.Remove(block_name.LastIndexOf('_'));

			GameObject blockPrefab    = Resources.Load<GameObject>(mapBlockPath + block_name);
           	if (blockPrefab != null)
            {
                GameObject b_gameObject = Instantiate(blockPrefab) as GameObject;

                b_gameObject.transform.parent = block;
                b_gameObject.transform.localPosition = Vector3.zero;
                b_gameObject.transform.localRotation = Quaternion.identity;
				b_gameObject.transform.localScale = Vector3.one;
            }
            else
            {
                Debug.Log( block_name + " is not be found!");
            }
        }
	}

	public void RemoveSegment()
	{
		// Unity names instantiated copies with "(Clone)", so this search by part name finds the
		// prefabs that ShowSegment added and destroys them immediately.
		Transform[] props = GenericHelper.FindChildrenByPartName(transform, "Clone", true);
		foreach (var prop in props)
		{
			if (prop != null)
			{
				DestroyImmediate(prop.gameObject);
			}
		}
	}
}
