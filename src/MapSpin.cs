using UnityEngine;

/// <summary>
/// Rotates scenery at spinSpeed degrees per second about spinDirection, so the rate does not depend
/// on frame rate.
/// </summary>
public class MapSpin : MonoBehaviour {
	
	public float 	spinSpeed;
	public Vector3 	spinDirection 	= new Vector3(0, 1, 0);
	Transform _transform;

	// Use this for initialization
	void Start () {
		if (_transform == null)
		{
			_transform = transform;
		}
	}
	
	// Update is called once per frame
	void Update ()
    {
		transform.Rotate(spinDirection * Time.deltaTime * spinSpeed);
	}
}
