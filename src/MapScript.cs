/*
 * Wraps a Catmull-Rom spline that serves as a map's path. It converts between distance along the
 * path and the curve parameter, returns positions and facing rotations, and finds the parameter
 * nearest a world point. Start moves the spline's offset to the merge point's position. Despawn
 * empties the barrier and drop dictionaries and, when a MapSection sits on the same object, passes
 * segment removal on to it.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;


[AddComponentMenu("Map/Map Script")]


public class MapScript : MonoBehaviour {
	
	const string kMapBlockPath	= "Prefabs/MapScenes/";
	public CatmullRomSpline catmullRomPath;
	public Transform m_barrierGroup;
	public Transform m_neutralGroup;
	public Transform mergePoint;
	public int 	defaultStep = 30;		//每段关卡的预制片段长度
	Dictionary<Transform, BarrierData> 	d_barrierDic	= new Dictionary<Transform, BarrierData>();	
	Dictionary<Transform, DropData>		d_dropDic		= new Dictionary<Transform, DropData>();	
	
    static BarrierDB barrierDB;
    static DropDB dropDB;
    static MapBlockDB mapBlockDB;

	public float totalLength
	{
		get
		{
			return catmullRomPath.totalLength;
		}
	}

	void Start()
	{
		SetLineOffset(mergePoint.position);
	}

	public void SetLineOffset(Vector3 position)
	{
		catmullRomPath.offset = position;
	}

	public void Despawn()
	{
		d_barrierDic.Clear();
		d_dropDic.Clear();
		MapSection mapS = GetComponent<MapSection>();
		if(mapS != null)
		{
			mapS.DespawnMapSegment();
		}
	}

	public void ConcreteEntry(bool isStart, bool isTrigger)
	{
		
	}

	void SpawnEntriesInEditor(Transform entry, MapEvent map_event)
	{
	}

	public void AbstractEntry()
	{
	}

	/// 根据传入的距离，获取曲线上对应的时间参数
	public float GetTime(float length)
	{
		// Distances outside 0..totalLength are clamped, so a negative length maps to the start and
		// an overlong one to the end.
		length = Mathf.Clamp(length, 0, catmullRomPath.totalLength);
		return catmullRomPath.GetTimeByLength(length);
	}

	public Vector3 GetPoint(float t)
	{
		return catmullRomPath.GetPoint(t);
	}

	public Quaternion GetDirection(float t)
	{
		Vector3 direction = catmullRomPath.GetDirection(t);
		return Quaternion.LookRotation(direction);
	}

	public float GetLength(float time)
	{
		time = Mathf.Clamp(time, 0, 1.0f);
		return catmullRomPath.GetLengthByTime(time);
	}
	
	/// <summary>
	/// Bisects the parameter range toward whichever endpoint lies nearer the target and stops once
	/// the two endpoint positions are under 0.1 units apart. For example, searching 0..1 with the
	/// target nearer the point at t = 0 next searches 0..0.5.
	/// </summary>
	public float GetTargetTime(Vector3 tar, float st, float et)
	{
		Vector3 stP = catmullRomPath.GetPoint(st);
		Vector3 etP = catmullRomPath.GetPoint(et);
		if ((stP - etP).magnitude < 0.1f)
		{
			// At the stopping size the nearer of the two endpoint parameters is returned.
			return (stP - tar).magnitude < (etP - tar).magnitude ? st : et;
		}

		if ((stP - tar).magnitude < (etP - tar).magnitude)
		{
			return GetTargetTime(tar, st, (st+et)/2);
		}
		else
		{
			return GetTargetTime(tar, (st+et)/2, et);
		}
	}

}
