using UnityEngine;

// description: mapLevel manager class
[AddComponentMenu("Map/Map Level")]
public class MapLevel : MonoBehaviour
{
	/// <summary>
	/// Holds the latest instance; a second MapLevel replaces it.
	/// </summary>
	public static MapLevel instance;

	// map level total maps
	public GameObject[] m_maps;
	public GameObject m_spawnMap;
	// map level total lengths
	public float levelLength;
	
	private int d_curMap;
	private Vector3 d_curPos;
	private GameObject d_lastmap;	

	#region Unity functions
	
	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		d_curMap = 0;
		d_curPos = m_maps[d_curMap].transform.position;		
		d_lastmap = m_spawnMap;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 curPos = ShootManager.instance.playerTransform.position;
		
		// change map
		if (d_curMap < m_maps.Length - 1
			&& curPos.z > d_curPos.z + 20)
		{
			d_lastmap.SetActive(false);
			d_lastmap = m_maps[d_curMap];
			d_curMap = (d_curMap + 1) % m_maps.Length;
			d_curPos = m_maps[d_curMap].transform.position;
		}
	}
	
	#endregion // unity functions
}
