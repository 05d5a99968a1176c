using UnityEngine;
using PathologicalGames;

/// <summary>
/// Owns the endless map: the map the player runs on and the one after it, each held by a MapCache,
/// loaded in turn from the map solutions. MapLoop moves the player along them and tells this
/// manager when to show the next map and when a map has been passed.
/// </summary>
[AddComponentMenu("Map/Map Manager")]
public class MapManager : MonoBehaviour
{
    public static MapManager Share { get; set; }

    // Names of the map prefabs under mapSolutionPath, run in this order and then again.
    public string[] mapSolutions;

    public string mapSolutionPath = "Prefabs/Maps/";

    // World speed of this level, times the role's speed.
    public float SpeedMultiple = 1f;

    string propsPoolName = "Props";

    // Two caches take turns: the one just passed is loaded again as the map after the next.
    MapCache[] d_maps;

    int d_mapLoopTimes;

    // Id (1-based index in mapSolutions) of the map the next load takes.
    int d_nextMapId = 1;

    /// <summary>
    /// The first two maps are loaded here, before any Start, so MapLoop finds them in its Start.
    /// </summary>
    void Awake()
    {
        Share = this;

        // The map blocks' props spawn from this pool; MapSection makes the "Maps" pool itself.
        if (!PoolManager.Pools.ContainsKey(propsPoolName))
        {
            PoolManager.Pools.Create(propsPoolName);
        }

        d_maps = new MapCache[2];
        for (int i = 0; i < d_maps.Length; i++)
        {
            d_maps[i] = gameObject.AddComponent<MapCache>();
        }

        d_maps[0].Initialize(true);
        NextMapId();
        d_maps[1].Initialize(false);
        NextMapId();
    }

    void NextMapId()
    {
        d_nextMapId = d_nextMapId % mapSolutions.Length + 1;
    }

    public string GetMapSolutionName()
    {
        return mapSolutions[d_nextMapId - 1];
    }

    public string GetMapSolutionPath()
    {
        return mapSolutionPath;
    }

    public int GetNextMapId()
    {
        return d_nextMapId;
    }

    public MapCache GetCurrentMap()
    {
        return d_maps[d_mapLoopTimes % d_maps.Length];
    }

    public MapCache GetNextMap()
    {
        return d_maps[(d_mapLoopTimes + 1) % d_maps.Length];
    }

    public MapCache GetNextNextMap()
    {
        return d_maps[(d_mapLoopTimes + 2) % d_maps.Length];
    }

    /// <summary>
    /// Places the next map where the current one ends: its merge point on the end of the current
    /// path, and its path starting there.
    /// </summary>
    public void UpdateNextMapPosition()
    {
        MapScript current = GetCurrentMap().m_mapScript;
        MapCache next = GetNextMap();

        Vector3 end = current.catmullRomPath.GetPoint(1f);
        next.m_transform.position += end - next.m_mapScript.mergePoint.position;
        next.m_mapScript.SetLineOffset(end);
    }

    /// <summary>
    /// Loads the map after the next one, in the background, into the cache of the map just passed.
    /// </summary>
    public void UpdateNextMap()
    {
        StartCoroutine(GetNextNextMap().UpdateMap());
        NextMapId();
    }

    /// <summary>
    /// A passed map makes the next map the current one.
    /// </summary>
    public void UpdateMapLoopTimes(bool passed)
    {
        if (passed)
        {
            d_mapLoopTimes++;
        }
    }

    public bool CheckCurrentMapType(WorldType type)
    {
        return GetCurrentMap().mapSection.worldType == type;
    }

    public bool IsLandscape()
    {
        return CheckCurrentMapType(WorldType.LandscapeScroll);
    }

    public bool IsParkourMode()
    {
        return CheckCurrentMapType(WorldType.ParkourMode);
    }
}
