/*
 * Moves a virtual player along the spline of the current map each frame, driven by d_runnedLength,
 * the distance from the start of the current map. Once that distance passes 75% of the map's
 * length, the next map is positioned and shown. Past the length plus 30, the current map is
 * destroyed, the distance is rebased, and both map references shift forward through MapManager.
 * Other methods turn lengths into positions or normals on either map. Revival and bonus exits use
 * raycasts to find a standing spot, which they store in relivePosition.
 */
using UnityEngine;
using PathologicalGames;

[AddComponentMenu("Map/Map Loop")]
public class MapLoop : MonoBehaviour
{

	public static MapLoop instance { get; set; }

	/// <summary>
	/// The value is fetched from MapManager on every access, not cached.
	/// </summary>
	public int MapId { get { return MapManager.Share.GetNextMapId(); } }

    // ---------

    public Vector3 vpPosition { get; set; }

    public Quaternion vpRotation { get; set; }

    const int kTrialCount = 20;
    
    public int mapNumber;
    
    public static GameObject m_mapsRoot;
    
    public LayerMask m_groundLayer;
    
    public float m_spawnLength;

    /// <summary>
    /// The three factors multiply, so world 1.5, item 2 and skill 1 give 3.
    /// </summary>
    public float SpeedMultiple { get { return WorldSpeed * ItemSpeed * SkillSpeed; } }
    
    public float m_speedSmoothing = 2f;

    float worldSpeed = 1f;
    float itemSpeed = 1f;
    float skillSpeed = 1f;
    public float WorldSpeed
    {
        get { return worldSpeed; }
        set { worldSpeed = value; }
    }
    public float ItemSpeed
    {
        get { return itemSpeed; }
        set
        {
            itemSpeed = value;
        }
    }
    public float SkillSpeed
    {
        get { return skillSpeed; }
        set
        {
            skillSpeed = value;
        }
    }

    /// <summary>
    /// On a map of length 100, a run length of 120 reports 20; a run length of 80 reports 80.
    /// </summary>
    public float curMapLength { get { return d_runnedLength > d_curMap.m_mapScript.totalLength ? d_runnedLength - d_curMap.m_mapScript.totalLength : d_runnedLength; } }

	private float d_forwardSpeed;
    
    private float d_runnedLength;

	private MapCache d_curMap = null;

    private MapCache d_nextMap = null;

	private Vector3 relivePosition;

#region Unity functions
	
	void Awake()
	{
        instance = this;
	}

	// Use this for initialization
	void Start()
	{
		d_runnedLength = m_spawnLength;

        GameScore.Mileage = 0;
        
		d_curMap = MapManager.Share.GetCurrentMap();
		d_nextMap = MapManager.Share.GetNextMap();

        // Arc length is converted to the spline parameter before sampling point and direction.
        float time = d_curMap.m_mapScript.GetTime(d_runnedLength);
		vpPosition = d_curMap.m_mapScript.GetPoint(time);
		vpRotation = d_curMap.m_mapScript.GetDirection(time);

		relivePosition = vpPosition;
	}

    
	// Update is called once per frame
	void Update ()
	{
        //当游戏暂停跳出Update
        if (ShootManager.instance.IsRunning() == false)
        {
            return ;
        }

		if(ShootManager.instance.playerScript.status == PlayerShoot.PlayerStatus.Vehicle)
		{
			// In a vehicle the raw battle speed is used immediately, without multipliers or
			// smoothing.
			d_forwardSpeed = GameDataMng.BattleInfo.Speed;
		}
        else
        {
            // Speed eases toward the target. From 0 toward 10 with smoothing 2 and deltaTime 0.02,
            // it becomes 0.4 this frame.
            d_forwardSpeed = Mathf.Lerp(d_forwardSpeed, GameDataMng.BattleInfo.Speed * SpeedMultiple, m_speedSmoothing * Time.deltaTime);
        }


	    float addLength = d_forwardSpeed * Time.deltaTime;

        d_runnedLength += addLength;
        GameScore.Mileage += addLength;
        GameScore.GameTime += Time.deltaTime;

		// The virtual player is placed before UpdateMap, which may rebase d_runnedLength onto the
		// next map.
		UpdateVirtualPlayer();

		UpdateMap();
	}
	

#endregion


    void UpdateVirtualPlayer()
    {
        bool onNextMap = d_runnedLength > d_curMap.m_mapScript.totalLength;

        MapCache mc = onNextMap ? d_nextMap : d_curMap;

        // Past the current map's end, the length is measured from the next map's start. With
        // length 100 and a run length of 112, the point is at 12 on the next map.
        float lengthOnMap = onNextMap ? d_runnedLength - d_curMap.m_mapScript.totalLength : d_runnedLength;

        float time = mc.m_mapScript.GetTime(lengthOnMap);
        vpPosition = mc.m_mapScript.GetPoint(time);
        vpRotation = mc.m_mapScript.GetDirection(time);
    }

	/// <summary>
	/// Position and rotation are looked up at a length along ms, which must be the current or the
	/// next map. A negative length on the next map is carried back onto the current map's tail: -5
	/// with a current length of 100 becomes 95. Any other case leaves zero and identity.
	/// </summary>
	public void GetMapPosition(MapScript ms, float length, out Vector3 position, out Quaternion rotation)
	{
		position = Vector3.zero;
		rotation = Quaternion.identity;

        if (length >= 0)
		{
			if(d_curMap.m_mapScript == ms)
			{
                float time = d_curMap.m_mapScript.GetTime(length);

				position = d_curMap.m_mapScript.GetPoint(time);
				rotation = d_curMap.m_mapScript.GetDirection(time);
			}
            else if (d_nextMap.m_mapScript == ms)
            {
                float time = d_nextMap.m_mapScript.GetTime(length);

                position = d_nextMap.m_mapScript.GetPoint(time);
				rotation = d_nextMap.m_mapScript.GetDirection(time);
			}
		}
        else if (length < 0 && d_nextMap.m_mapScript == ms)
        {
            length = length + d_curMap.m_mapScript.totalLength;

            if (length >= 0)
            {
                float time = d_curMap.m_mapScript.GetTime(length);

                position = d_curMap.m_mapScript.GetPoint(time);
                rotation = d_curMap.m_mapScript.GetDirection(time);
            }
        }          
	}
    
    public Vector3 GetNormal(MapScript ms, float length)
    {
        if (length >= 0)
        {
            if (d_curMap.m_mapScript == ms)
            {
                float time = d_curMap.m_mapScript.GetTime(length);

                // The horizontal perpendicular of the path tangent is the cross product of world
                // up with the tangent.
                return Vector3.Cross(Vector3.up, d_curMap.m_mapScript.catmullRomPath.GetDirection(time)).normalized;
            }
            else if (d_nextMap.m_mapScript == ms)
            {
                float time = d_nextMap.m_mapScript.GetTime(length);

                return Vector3.Cross(Vector3.up, d_nextMap.m_mapScript.catmullRomPath.GetDirection(time)).normalized;
            }
        }
        else if (length < 0 && d_nextMap.m_mapScript == ms)
        {
            length = length + d_curMap.m_mapScript.totalLength;

            if (length >= 0)
            {
                float time = d_curMap.m_mapScript.GetTime(length);

                return Vector3.Cross(Vector3.up, d_curMap.m_mapScript.catmullRomPath.GetDirection(time)).normalized;
            }
        }

        // This fallback is returned when ms matches neither map or the length cannot be placed.
        return new Vector3(1f, 0, 0);
    }

    void UpdateMap()
    {
        // With a current length of 200, the next map appears after 150. The activeSelf check makes
        // this happen once per map.
        if (d_runnedLength > d_curMap.m_mapScript.totalLength * 0.75 && d_nextMap.m_gameObject.activeSelf == false)
        {
			MapManager.Share.UpdateNextMapPosition();
            d_nextMap.UpdateNextMap();	//显示下一个地图
		}

        // The old map is kept until the player is 30 units into the next one. Then 200 + 30 = 230
        // rebases to 30.
        if (d_runnedLength > d_curMap.m_mapScript.totalLength + 30)
        {
            d_runnedLength -= d_curMap.m_mapScript.totalLength;

            d_curMap.m_mapScript.Despawn();

            d_curMap.m_gameObject.SetActive(false);

            Destroy(d_curMap.m_gameObject);

			MapManager.Share.UpdateNextMap();
			
			// Both references are fetched again after MapManager advances, so the old next map
			// becomes current.
			d_curMap = MapManager.Share.GetNextMap();
			d_nextMap = MapManager.Share.GetNextNextMap();
            
			MapManager.Share.UpdateMapLoopTimes(true);

            // A new map brings a new side mission once the last one is closed or finished.
            GSPanelMain.instance.m_panelMission.SetActive(true);
		}
	}

    public MapScript GetNextMapScript()
    {
        return MapManager.Share.GetNextMap().m_gameObject.GetComponent<MapScript>();
    }

    public void OnResurrect(Vector3 prePosition)
    {
        d_forwardSpeed = 0;
        // The distance is stepped back 10 units and the position recomputed. UpdateMap then
        // re-applies the thresholds to the new length.
        d_runnedLength -= 10;//一秒倒退的距离
        UpdateVisualPosition(prePosition);		//取到最新的map引用
        UpdateMap();//更新地图状态
    }

    void UpdateVisualPosition(Vector3 prePosition)
    {
        //获得实际虚拟的位置
        CalculateLinePosition();
        //检查有没有挡住前面
        bool canBack = CheckBack(prePosition);
        //如果有挡住，检查地面
        if (!CheckTop(prePosition))
        {
            CheckGround(prePosition);
        }
    }

    void CalculateLinePosition()
    {
        bool onNextMap = d_runnedLength > d_curMap.m_mapScript.totalLength;

        MapCache mc = onNextMap ? d_nextMap : d_curMap;

        float lengthOnMap = onNextMap ? d_runnedLength - d_curMap.m_mapScript.totalLength : d_runnedLength;

        float time = mc.m_mapScript.GetTime(lengthOnMap);
        vpPosition = mc.m_mapScript.GetPoint(time);
        vpRotation = mc.m_mapScript.GetDirection(time);
    }

    //特殊情况下计算触发逻辑的位置
    public void CalculateTriggerPosition(float bonusLength)
    {
        // Whichever map holds the trigger length is chosen by comparing it with the world z of the
        // current map's merge point.
        bool onNextMap = bonusLength > d_curMap.m_mapScript.mergePoint.position.z;

		if(onNextMap)
		{
            d_nextMap.mapSection.ActivateTrigger(bonusLength);
        }
        else
        {
            d_curMap.mapSection.ActivateTrigger(bonusLength);

            //在当前地图上
            //合成下一个地图的路线
            if (d_nextMap.m_gameObject.activeSelf)
            {
                // A visible next map is snapped onto the current map's merge point, and its line
                // offset is updated to match.
                d_nextMap.m_transform.position = d_curMap.m_mapScript.mergePoint.position;
                d_nextMap.m_transform.rotation = d_curMap.m_mapScript.mergePoint.rotation;

                d_nextMap.m_mapScript.SetLineOffset(d_curMap.m_mapScript.mergePoint.position);
            }
        }
    }
    
    bool CheckGround(Vector3 lastDeadPosition)
    {
        Vector3 reverseUp = vpRotation * Vector3.up;
        
        // i runs from 0 to -19, so the 2-unit downward rays start at heights lastDeadPosition.y
        // down to lastDeadPosition.y - 19 along the map's up direction. The first hit wins.
        for (int i = 0; i > -kTrialCount; --i)
        {
            RaycastHit hit;
            if (Physics.Raycast(vpPosition + reverseUp * (i + lastDeadPosition.y), reverseUp * -1, out hit, 2f, m_groundLayer.value))
            {
                // The hit's world height is added to vpPosition along world up.
                relivePosition = vpPosition + Vector3.up * hit.point.y;
                return true;
            }
        }
		
		relivePosition = vpPosition;
		return false;
    }

    void CheckGround()
    {
        Vector3 reverseUp = vpRotation * Vector3.up;

        RaycastHit hit;

        // A single ray starts 50 above the path point and is 100 long, so it covers 50 units on
        // either side.
        if (Physics.Raycast(vpPosition + reverseUp * 50, reverseUp * -1, out hit, 100, m_groundLayer.value))
        {
            relivePosition = vpPosition + Vector3.up * hit.point.y;
            return;
        }
		
		relivePosition = vpPosition;
        Debug.Log("ground not found");
    }

    bool CheckTop(Vector3 lastDeadPosition)
    {
        RaycastHit hit;
        Vector3 reverseUp = vpRotation * Vector3.up;
		
        // This mirrors CheckGround but steps upward, with starts from lastDeadPosition.y to
        // lastDeadPosition.y + 19.
        for (int i = 0; i < kTrialCount; ++i)
        {
            if (Physics.Raycast(vpPosition + reverseUp * (i+ lastDeadPosition.y), reverseUp * -1, out hit, 2f, m_groundLayer.value))
            {
                relivePosition = vpPosition + Vector3.up * hit.point.y;
                return true;
            }
        }

        relivePosition = vpPosition;
        return false;
    }

    bool CheckBack(Vector3 lastDeadPosition)
    {
        Vector3 reverseBack = vpRotation * Vector3.back;
        RaycastHit hit;
		
		int retreatLength = 0;

		relivePosition = vpPosition;

		// Up to 10 one-unit steps back. While a 2-unit forward ray at death height hits the
		// HitPlayer layer, the position retreats one unit and d_runnedLength drops by one to stay
		// in step. After 10 blocked steps it returns false, 10 units back.
		for(; retreatLength < 10 ; retreatLength ++)
		{
			if(!Physics.Raycast(vpPosition + Vector3.up * lastDeadPosition.y, vpRotation * Vector3.forward, out hit, 2f, 1 << LayerMask.NameToLayer("HitPlayer")))
			{
				return true;
			}
		
			d_runnedLength -- ; 
			vpPosition += reverseBack;

			relivePosition = vpPosition;
		}

        return false;
	}
	
	bool CheckFront()
	{
		return false;
	}

	public void PrepareEnterBonus()
	{		
		PlayerShoot.instance.ResetPosition(1000);
	}
	
	public void EnterBonus()
	{
		ShootManager.instance.gameStatus = ShootStatus.Running;
	}

    public void PrepareExitBonus()
	{
        // Steps in order: stop, place on the line, probe the ground, and lift the player to that
        // height. The map section holding the player then generates from relivePosition. ExitBonus
        // clears the invulnerability set here.
        d_forwardSpeed = 0;

        CalculateLinePosition();
        //获得当前能落脚的地方, 存储在relivePosition中。
        CheckGround();
		
		PlayerShoot.instance.Invulnerable = true;
        PlayerShoot.instance.ResetPosition(relivePosition.y);

        bool onNextMap = d_runnedLength > d_curMap.m_mapScript.totalLength;

        MapCache mc = onNextMap ? d_nextMap : d_curMap;

        mc.mapSection.GenerateMode(relivePosition);
    }
	
	public void ExitBonus()
	{	
        PlayerShoot.instance.Invulnerable = false;
		ShootManager.instance.gameStatus = ShootStatus.Running;
	}

    public MapScript GetCurrentMapScript()
    {
        return d_curMap.m_mapScript;
    }

    public Vector3 RelivePosition { get { return relivePosition;  } }
}
