/*
 * Throws a cap that flies forward while weaving side to side. It damages each Health in an overlap
 * sphere around its spinning model every frame until it is d_range from its start. Start records
 * the player's x as the middle of the weave. UpdateBullet flips the sideways speed whenever the
 * cap passes 2 units to either side.
 */
using UnityEngine;

public class Cap : SpawnerPhysicalBullet {


    private GameObject capObj;
    private GameObject player;
    private float distance;
    private Vector3 startPos;
    /// <summary>
    /// Spin of the model, in degrees per frame.
    /// </summary>
    private float rSpeed = 10;
    /// <summary>
    /// Sideways speed in units per second. Its sign flips at the edges of the weave.
    /// </summary>
    private float speedLR = 10;

    private float startX;

	// Use this for initialization
	void Start () {
	    player = PlayerShoot.instance.gameObject;
        _transform.eulerAngles = Vector3.zero;

        capObj = transform.GetChild(0).gameObject;
        startPos = transform.position;
        distance = d_range;

        // Taken once, so the weave stays centred where the player stood at the throw, even if the
        // player moves.
        startX = player.transform.position.x;
	}

    protected override void UpdateBullet()
    {
        WorldTypeChange();

        // The range counts straight-line distance, so sideways drift also uses up range.
        if (Vector3.Distance(startPos, transform.position) >= distance)
        {
            Destroy(gameObject);
        }

        float deltaMove = d_speed * Time.deltaTime;

        //特别处理
        if (transform.position.x > startX + 2)
        {
            speedLR = -10;
        }
        if (transform.position.x < startX -2)
        {
            speedLR = 10;
        }

        capObj.transform.Rotate(Vector3.up * rSpeed);
        transform.Translate(speedLR * Time.deltaTime, 0, deltaMove);

        // The sphere is centred on the child model, not on the root.
        Collider[] cols = Physics.OverlapSphere(capObj.transform.position, d_radius, (int)hitLayers);

        foreach (Collider col in cols)
        {

            Health health = col.transform.parent.GetComponent<Health>();
            if (health)
            {
                health.GetKilledType = BarrierKilledType.BySkill;
                Barrier barrier = col.transform.parent.GetComponent<Barrier>() ?? col.transform.GetComponent<Barrier>();
                float curDamage = d_damage;
                if (barrier != null)
                {
                    curDamage = curDamage * Utility.HarmRate();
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
