/*
 * Destroys whichever GameObject is passed to DestroySpawns.
 */
using UnityEngine;  

[AddComponentMenu("Barrier/DestroySpawns")]
public class DestroySpawn : MonoBehaviour {

	public DestroySpawn () {
	}

	public void DestroySpawns (GameObject go) {
		Destroy(go);
	}
}
