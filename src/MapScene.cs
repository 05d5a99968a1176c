using UnityEngine;

/// <summary>
/// Has no behaviour; Start is empty.
/// </summary>
public class MapScene : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
}
