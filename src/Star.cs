/*
 * Drops the object straight down each frame at d_speed. When ground lies within half a unit below,
 * or it has fallen d_range from its start, it blasts once and is destroyed. Damage, speed and
 * range come from the base Config; the base Update calls UpdateBullet.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The falling star of FallStarLaunch: drops straight down at d_speed and, on reaching the ground
/// (or after falling d_range), hurts every enemy within d_radius once.
/// </summary>
public class Star : SpawnerPhysicalBullet
{
    Vector3 startPos;

    void Start()
    {
        // Start runs before the first Update, so the fall is measured from where the star was
        // spawned.
        startPos = _transform.position;
    }

    protected override void UpdateBullet()
    {
        WorldTypeChange();

        _transform.position += Vector3.down * d_speed * Time.deltaTime;

        if (Physics.Raycast(_transform.position, Vector3.down, 0.5f, 1 << LayerMask.NameToLayer("Ground"))
            || startPos.y - _transform.position.y >= d_range)
        {
            Blast();
            Destroy(gameObject);
        }
    }

    void Blast()
    {
        // One enemy can have several colliders under the same Health, so this list keeps it to one
        // hit.
        List<Health> hurt = new List<Health>();
        foreach (Collider col in Physics.OverlapSphere(_transform.position, d_radius, hitLayers.value))
        {
            Health health = col.transform.GetComponentInParent<Health>();
            if (health && !hurt.Contains(health))
            {
                hurt.Add(health);
                health.GetKilledType = BarrierKilledType.BySkill;
                Barrier barrier = health.GetComponent<Barrier>();
                float curDamage = d_damage;
                // For example, damage 10 on a boss barrier becomes 10 × HarmRate × 2. A Health
                // without a Barrier takes the full damage.
                if (barrier != null)
                {
                    curDamage = curDamage * Utility.HarmRate();
                    if (barrier.IsBoss())
                    {
                        curDamage = curDamage * kBossDamageRate;
                    }
                }
                health.OnDamage(curDamage, isKindled);
            }
        }
    }
}
