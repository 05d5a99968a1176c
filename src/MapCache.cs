/*
 * Holds one instantiated map and cached references to its transform, MapScript and MapSection.
 * Every load path resolves a prefab and destroys the previous instance, then calls
 * LoadMapSolution. LoadMapSolution instantiates the prefab and sets the active state. It
 * initialises the section only when the map is shown, and then notifies OnChangeMapPosition.
 * mapPrefab and resourceRequest are shared by every load path, so the most recent load overwrites
 * them.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MapCache : MonoBehaviour
{
	public GameObject prefab { get; set; }

	public GameObject m_gameObject { get; set; }

	public Transform m_transform { get; set; }

	public MapScript m_mapScript { get; set; }

    public MapSection mapSection { get; set; }

	public System.Action OnChangeMapPosition;

    public void Initialize(bool isShow = false)
    {
        // With isAsync false the coroutine reaches no yield, so the whole load finishes inside
        // this call.
        StartCoroutine(LoadMapConfig(isShow));
    }

    IEnumerator LoadMapConfig(bool isShow, bool isAsync = false)
    {
        string mapSolutionName = MapManager.Share.GetMapSolutionName();
        string mapSolutionPath = MapManager.Share.GetMapSolutionPath();

        if (!isAsync)
        {
            mapPrefab = Resources.Load<GameObject>(mapSolutionPath + mapSolutionName);

        }
        else
        {
            resourceRequest = Resources.LoadAsync<GameObject>(mapSolutionPath + mapSolutionName);
            yield return resourceRequest;
            mapPrefab = resourceRequest.asset as GameObject;
        }

        // m_gameObject is cleared before Destroy, so nothing reads the old instance through it;
        // Unity destroys the object at the end of the frame.
        if (m_gameObject)
        {
			GameObject mapGameObject = m_gameObject;
			m_gameObject = null;
            GameObject.Destroy(mapGameObject);
        }

        LoadMapSolution(mapPrefab, isShow, mapSolutionName);

        if (isAsync)
        {
            yield return null;
        }
    }

    GameObject mapPrefab = null;
    ResourceRequest resourceRequest = null;

    public IEnumerator LoadMapConfigAsync(bool isShow)
    {
        // This path ignores MapManager and always loads a fixed name from a fixed folder.
        string mapSolutionName = "MapBonus_Test";
        string mapSolutionPath = "Prefabs/Maps/";

        resourceRequest = Resources.LoadAsync<GameObject>(mapSolutionPath + mapSolutionName);

        yield return resourceRequest;

        mapPrefab = resourceRequest.asset as GameObject;

        if (m_gameObject)
        {
			GameObject mapGameObject = m_gameObject;
			m_gameObject = null;
            GameObject.Destroy(mapGameObject);
        }

        LoadMapSolution(mapPrefab, isShow, mapSolutionName);

        yield return null;
    }

	void LoadMapConfigSync(bool isShow)
	{		
		string mapSolutionName = MapManager.Share.GetMapSolutionName();
        string mapSolutionPath = MapManager.Share.GetMapSolutionPath();
		
		mapPrefab = Resources.Load<GameObject>(mapSolutionPath + mapSolutionName);
		
		if(m_gameObject)
		{
			GameObject mapGameObject = m_gameObject;
			m_gameObject = null;
            GameObject.Destroy(mapGameObject);
		}
		
		LoadMapSolution(mapPrefab, isShow, mapSolutionName);
	}

    void LoadMapSolution(GameObject request, bool isShow, string mapSolutionName)
    {
	    if(request)
	    {
    		m_gameObject = GameObject.Instantiate(request) as GameObject;
    		
    		if(m_gameObject != null)
    		{
    			// A map loaded hidden stays inactive, and its section is not initialised until
    			// UpdateNextMap.
    			m_gameObject.SetActive(isShow);
    			m_transform = m_gameObject.transform;

    			m_mapScript = m_gameObject.GetComponent<MapScript>();

                mapSection = m_gameObject.GetComponent<MapSection>();

	            if (isShow)
				{
					mapSection.Init();
				}
				
    			// The callback runs after every cached reference is set, so listeners can read
    			// m_transform and m_mapScript.
    			if(OnChangeMapPosition != null)
    			{
    				OnChangeMapPosition();
    			}
    		}
    		else
    		{
                Debug.LogError("初始化失败，亲，地图没有找到: " + mapSolutionName);
    		}
	    }
	    else
	    {
			Debug.LogError("亲，地图没有找到: " + mapSolutionName);
	    }
    }
	
	public IEnumerator UpdateMap()
    {
		// This runs the asynchronous, hidden load; callers can yield on it to wait until the new
		// instance exists.
		yield return StartCoroutine(LoadMapConfig(false, true));
	}

	//需下一个地图显示出来时提前执行，呈现逻辑与  UpdateMap()里的呈现逻辑不同
    public void UpdateNextMap()
    {
        // This needs a prior hidden load, because it only activates the cached instance and
        // initialises its section.
        m_gameObject.SetActive(true);
		mapSection.Init();
    }
}
