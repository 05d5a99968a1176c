using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bomb of the air strike: Fire drops it from where it was spawned; on reaching the ground (or
/// after falling kDropHeight) it hurts every enemy within radius once, then goes back to the pool.
/// </summary>
public class SpawnerPinpointBomb : MonoBehaviour
{
    /// <summary>
    /// PlayerSkill spawns the bombs this high above the player.
    /// </summary>
    const float kDropHeight = 10f;

    public float speed = 20f;
    public float radius = 5f;

    float d_damage;
    Vector3 d_startPos;
    bool d_falling = false;

    public void Fire(float damage)
    {
        d_damage = damage;
        d_startPos = transform.position;
        d_falling = true;
    }

    void Update()
    {
        if (!d_falling)
        {
            return;
        }

        transform.position += Vector3.down * speed * Time.deltaTime;

        if (Physics.Raycast(transform.position, Vector3.down, 0.5f, 1 << LayerMask.NameToLayer("Ground"))
            || d_startPos.y - transform.position.y >= kDropHeight)
        {
            d_falling = false;
            Blast();
            Spawner.Kill(gameObject);
        }
    }

    void Blast()
    {
        List<Health> hurt = new List<Health>();
        foreach (Collider col in Physics.OverlapSphere(transform.position, radius, 1 << LayerMask.NameToLayer("Rayhit")))
        {
            Health health = col.transform.GetComponentInParent<Health>();
            if (health && !hurt.Contains(health))
            {
                hurt.Add(health);
                health.GetKilledType = BarrierKilledType.BySkill;
                float curDamage = d_damage;
                if (health.GetComponent<Barrier>() != null)
                {
                    curDamage = curDamage * Utility.HarmRate();
                }
                health.OnDamage(curDamage);
            }
        }
    }
}
