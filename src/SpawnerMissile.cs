using UnityEngine;

/// <summary>
/// An enemy missile. Config aims it, level, at where the player stands; it flies at data.speed,
/// rises with data.speedY and falls with data.gravity. Reaching the player's body hurts the player
/// by data.damage; after data.range it is gone.
/// </summary>
public class SpawnerMissile : MonoBehaviour
{
    /// <summary>
    /// How near the player's body (1 above the feet) the missile must come to hit.
    /// </summary>
    const float kHitRadius = 1f;

    Transform _transform;
    Vector3 d_direction;
    float d_damage;
    float d_speed;
    float d_verticalSpeed;
    float d_gravity;
    float d_range;
    float d_flown;
    bool d_flying = false;

    public void Config(WeaponData data)
    {
        _transform = transform;
        d_damage = data.damage;
        d_speed = data.speed;
        d_verticalSpeed = data.speedY;
        d_gravity = data.gravity;
        d_range = data.range;
        d_flown = 0f;

        Vector3 toward = PlayerShoot.instance.transform.position - _transform.position;
        toward.y = 0f;
        d_direction = toward.normalized;
        d_flying = true;
    }

    void Update()
    {
        if (!d_flying)
        {
            return;
        }

        _transform.position += (d_direction * d_speed + Vector3.up * d_verticalSpeed) * Time.deltaTime;
        d_verticalSpeed -= d_gravity * Time.deltaTime;
        d_flown += d_speed * Time.deltaTime;

        Vector3 body = PlayerShoot.instance.transform.position + Vector3.up;
        if (Vector3.Distance(body, _transform.position) < kHitRadius)
        {
            d_flying = false;
            PlayerShoot.instance.OnDamage(d_damage);
            Spawner.Kill(gameObject);
        }
        else if (d_flown >= d_range)
        {
            d_flying = false;
            Spawner.Kill(gameObject);
        }
    }
}
