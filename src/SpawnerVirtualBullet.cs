using UnityEngine;

/// <summary>
/// An enemy bullet without physics: on its first frame it aims at the player's body and flies
/// straight at speed; reaching the body hurts the player by damage, and after dist it is gone.
/// </summary>
public class SpawnerVirtualBullet : MonoBehaviour
{
    /// <summary>
    /// How near the player's body (1 above the feet) the bullet must come to hit.
    /// </summary>
    const float kHitRadius = 1f;

    public float speed = 30f;
    public float damage = 1f;
    /// <summary>
    /// Distance the bullet flies before it is gone.
    /// </summary>
    public float dist;

    Vector3 d_direction;
    float d_flown;
    bool d_aimed;

    void OnEnable()
    {
        // Pooled bullets are reused, so each spawn starts a new flight.
        d_flown = 0f;
        d_aimed = false;
    }

    void Update()
    {
        Vector3 body = PlayerShoot.instance.transform.position + Vector3.up;
        if (!d_aimed)
        {
            d_aimed = true;
            d_direction = (body - transform.position).normalized;
        }

        transform.position += d_direction * speed * Time.deltaTime;
        d_flown += speed * Time.deltaTime;

        if (Vector3.Distance(body, transform.position) < kHitRadius)
        {
            PlayerShoot.instance.OnDamage(damage);
            Spawner.Kill(gameObject);
        }
        else if (d_flown >= dist)
        {
            Spawner.Kill(gameObject);
        }
    }
}
