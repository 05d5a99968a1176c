/*
 * Moves a thrown ball straight ahead at d_speed, spins its child model, and removes the ball once
 * it is d_range from its start. On every frame it damages each Health found in an overlap sphere
 * of radius d_radius. Start fixes the ball's heading and start point. UpdateBullet runs the
 * movement, range check and damage.
 */
using UnityEngine;

public class Basketball : SpawnerPhysicalBullet  {

	float distance;
	Vector3 startPos;
    Vector3 rotateDirection;
    private GameObject basketballObj;
	// Use this for initialization
	void Start ()
    {
        // The first child is the visible model; only it spins, so the travel direction of the root
        // stays fixed.
        basketballObj = transform.GetChild(0).gameObject;
        transform.eulerAngles = Vector3.zero;
        // A random Euler step up to 30 degrees long is applied each frame, so each ball tumbles
        // its own way.
        rotateDirection = UnityEngine.Random.insideUnitSphere * 30;
        // The 1-unit push ahead happens before startPos is recorded, so it does not count toward
        // the range.
        transform.position += new Vector3(0, 0, 1);    
		startPos = transform.position;
        distance = d_range;
    }

	protected override void UpdateBullet()
	{
        WorldTypeChange();
		// Range is the straight-line distance from startPos. With d_range 15, the ball is removed
		// on the first frame it is 15 or more units away.
		if (Vector3.Distance(startPos, transform.position) >= distance)
		{
            Destroy(gameObject);
		}
        float deltaMove = d_speed * Time.deltaTime;

		// Euler angles were zeroed in Start, so local z is world z. With d_speed 20 and a 0.02 s
		// frame, the ball moves 0.4 units.
		transform.Translate(0, 0, deltaMove);
	    basketballObj.transform.Rotate(rotateDirection);

	    // Hits are checked every frame with no per-target memory, so a target that stays inside
	    // the sphere is damaged on each frame.
	    Collider[] cols = Physics.OverlapSphere(transform.position,d_radius,hitLayers.value);
		foreach (Collider col in cols) 
		{
			// Colliders are expected to be direct children of the object holding Health.
			Health health = col.transform.parent.GetComponent<Health>();
			if(health != null)
			{
                health.GetKilledType = BarrierKilledType.BySkill;
                // Barrier is looked for on the parent first, then on the collider itself.
                Barrier barrier = col.transform.parent.GetComponent<Barrier>() ?? col.transform.GetComponent<Barrier>();
                float curDamage = d_damage;
                if (barrier != null)
                {
                    // Damage is scaled only when a Barrier is found; without one the target is no boss.
                    curDamage = curDamage * Utility.HarmRate();
                }
                bool isBoss = barrier != null && barrier.IsBoss();
                // The second OnDamage argument marks burning damage. Only the burning branch
                // records the target in LastBodyHealth.
                if (!isKindled) //正常伤害
                {
                    if (!isBoss)
                    {
                        health.OnDamage(curDamage);
                    }
                    else
                    {
                        // Boss hits multiply damage by kBossDamageRate and consume the ball.
                        // Non-boss hits let it pass through and hit again on later frames.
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
