/*
 * Rolls a ball forward from where it is spawned and damages each Health in its overlap sphere
 * every frame. It falls at a fixed rate until a short downward ray finds the "Ground" layer. When
 * it has gone d_range from its start it goes back to Spawner; OnSpawned reruns Start so a reused
 * ball gets a new start point.
 */
using UnityEngine;

public class BowlingBall : SpawnerPhysicalBullet
{

    GameObject ballObj;
    float   distance;
    float   gravity;//重力
    Vector3 startPos;
    Vector3 rotateDirection;
    // Use this for initialization
	void Start () 
    {
        // The child model carries the rolling spin and is the origin of the ground ray.
        ballObj = transform.GetChild(0).gameObject;
        distance = d_range;
        transform.eulerAngles = Vector3.zero;
        transform.position += new Vector3(0, 0, 1);    
        startPos = transform.position;
	}

    // A ball the pool hands out again starts over where it is spawned; Start ran only for its first throw.
    void OnSpawned()
    {
        // ballObj is null only before the first Start, which keeps this from running ahead of
        // Start's own first call.
        if (ballObj != null) Start();
    }

    protected override void UpdateBullet()
    {
        WorldTypeChange(ballObj);
        if (Vector3.Distance(startPos, transform.position) >= distance)
        {
            Spawner.Kill(gameObject);
        }
        RaycastHit hitInfo;
        // 检测并计算重力
        if (Physics.Raycast(ballObj.transform.position, Vector3.down, out hitInfo, 0.5f, (1 << LayerMask.NameToLayer("Ground"))))
        {
            gravity = 0;
        }
        else
        {
            // The fall speed is constant, not accelerating. With d_gravity 9.8 and a 0.02 s frame,
            // the ball drops 0.196 units.
            gravity = -d_gravity * Time.deltaTime;
        }

        float deltaMove = d_speed * Time.deltaTime;
        // A fixed 50 degrees per frame, so the roll looks faster at higher frame rates.
        ballObj.transform.Rotate(Vector3.right *50);
        // Euler angles were zeroed in Start, so these local offsets act along world y and z.
        transform.Translate(0, gravity, deltaMove);
        Collider[] cols = Physics.OverlapSphere(transform.position, d_radius, hitLayers.value);
        foreach (Collider col in cols)
        {
            Health health = col.transform.parent.GetComponent<Health>();
            if (health)
            {
                Barrier barrier = col.transform.parent.GetComponent<Barrier>() ?? col.transform.GetComponent<Barrier>();
                health.GetKilledType = BarrierKilledType.BySkill;
                float curDamage = d_damage;
                if (barrier != null)
                {
                    curDamage = curDamage* Utility.HarmRate();
                }
                bool isBoss = barrier != null && barrier.IsBoss();
                if (!isKindled) //正常伤害
                {
                    if (!isBoss)
                    {
                        health.OnDamage(curDamage);
                    }
                    else
                    {
                        health.OnDamage(curDamage * kBossDamageRate);
                        Destroy(gameObject);
                    }
                }
                else//燃烧伤害
                {
                    if (!isBoss)
                    {
                        health.OnDamage(curDamage, true);
                    }
                    else
                    {
                        health.OnDamage(curDamage * kBossDamageRate, true);
                        Destroy(gameObject);
                    }
                    LastBodyHealth = health;
                }
            }

        }
	}
}
