using UnityEngine;

/// <summary>
/// Destroys its object a while after it starts, so objects spawned outside the map's own
/// lists do not build up.
/// </summary>
public class SelfDestroy : MonoBehaviour
{
    public float lifeTime = 5f;

    void Start()
    {
        Destroy(gameObject, lifeTime);
    }
}
