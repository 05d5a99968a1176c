/*
 * Attaches a cursed beam to the player and fires it toward a fixed point ahead of them for
 * d_usedTime seconds. On every frame it sweeps a capsule toward that point and deals burning
 * damage to each Health it crosses. A boss hit ends it early. Start spawns the pooled effect and
 * sets up the parenting. UpdateBullet runs the sweep and the lifetime check.
 */
using UnityEngine;

public class Curse : SpawnerPhysicalBullet
{
    /// <summary>
    /// A Spawner pool name for the visual effect shown by this object.
    /// </summary>
    const string fxName = "fx_zuzhou_attack";

    GameObject player;
    GameObject      clone;
    float           startTime;
    Vector3         target;
    // Use this for initialization
    void Start()
    {
        player = PlayerShoot.instance.gameObject;
        // The effect is parented with its local pose kept, so it sits at this object's origin.
        clone = Spawner.Spawn(fxName, Vector3.zero, Quaternion.identity);
        clone.transform.SetParent(transform, false);

        // The curse moves with the player, lifted 0.3 units and facing the player's forward.
        transform.SetParent(player.transform, false);
        transform.localEulerAngles = Vector3.zero;
        transform.localPosition = new Vector3(0,0.3f,0);

        startTime = Time.time;
        // A world point fixed at Start: 0.9 up and 28.5 ahead along world z of where the player
        // stood. It does not follow the player afterwards.
        target = player.transform.position + new Vector3(0, 0.9f, 28.5f);
    }

    protected override void UpdateBullet()
    {
        WorldTypeChange(clone);

        if (Time.time > startTime + d_usedTime)
        {
            // The pooled effect is handed back to Spawner before its parent, this object, is
            // destroyed.
            Spawner.Kill(clone);
            Destroy(gameObject);
        }

        // Turning forward by the rotation from forward to the target gives the direction to the
        // target.
        Quaternion aimRotation = Quaternion.FromToRotation(transform.forward, (target-transform.position));
        Vector3 point1 = transform.position;
        Vector3 point2 = point1 + Vector3.up * 2;
        Vector3 dir = aimRotation * transform.forward;
        // A capsule of radius 2, running from the curse to 2 units above it, is swept up to 100
        // units. Every collider it crosses is returned, not just the nearest.
        RaycastHit[] hits = Physics.CapsuleCastAll(point1, point2, 2, dir, 100, hitLayers.value);
        

        foreach (RaycastHit hit in hits)
        {
            // Health is looked for on the hit's parent first, then on the hit itself. Barrier is
            // then read from whichever object holds the Health.
            Health health = hit.transform.parent.GetComponent<Health>() ?? hit.transform.GetComponent<Health>();
            if (health)
            {
                health.GetKilledType = BarrierKilledType.BySkill;
                Barrier barrier = health.transform.GetComponent<Barrier>();
                float curDamage = d_damage;
                if (barrier != null)
                {
                    curDamage = curDamage * Utility.HarmRate();
                }
                bool isBoss = barrier != null && barrier.IsBoss();
                if (!isBoss)
                {
                    health.OnDamage(curDamage,true);
                }
                else
                {
                    health.OnDamage(curDamage * kBossDamageRate, true);
                    Destroy(gameObject);
                }
            }
        }

    }

}
