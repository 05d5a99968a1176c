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
    /// <summary>
    /// Where the missile was, seen from the player's body, a frame ago.
    /// </summary>
    Vector3 d_lastOffset;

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
        d_lastOffset = _transform.position - (PlayerShoot.instance.transform.position + Vector3.up);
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

        // The missile and the player close fast, so the hit is tested along the way the missile went
        // this frame as seen from the body, not only where it ends.
        Vector3 offset = _transform.position - (PlayerShoot.instance.transform.position + Vector3.up);
        Vector3 moved = offset - d_lastOffset;
        float along = Mathf.Clamp01(-Vector3.Dot(d_lastOffset, moved) / Mathf.Max(moved.sqrMagnitude, 1e-6f));
        Vector3 nearest = d_lastOffset + moved * along;
        d_lastOffset = offset;
        if (nearest.magnitude < kHitRadius)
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
