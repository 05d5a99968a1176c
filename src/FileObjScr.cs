/*
 * Throws a spinning file that weaves side to side while moving forward. It damages each Health in
 * an overlap sphere around the model every frame until it is d_range from its start. Start records
 * the player's x as the middle of the weave. UpdateBullet flips the sideways speed of 10 units per
 * second each time the file passes 2 units to either side.
 */
using UnityEngine;

public class FileObjScr : SpawnerPhysicalBullet {

    private GameObject player;
    private GameObject file;
    private Vector3 startPos;
    private float distance;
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
    void Start()
    {
        player = PlayerShoot.instance.gameObject;
        file = transform.GetChild(0).gameObject;
        _transform.eulerAngles = Vector3.zero;
        // startPos is taken before the 0.3 offset below, so that offset counts toward the range.
        startPos = transform.position;
        distance = d_range;
        // Taken once, so the weave stays around where the player stood at the throw.
        startX = player.transform.position.x;
        // With no rotation, Translate's local axes are world axes, so forward motion is along
        // world z.
        transform.rotation = Quaternion.identity;
        transform.position += new Vector3(0, 0, 0.3f);
    }

    protected override void UpdateBullet()
    {
        WorldTypeChange();

        // The range counts straight-line distance from startPos, so sideways drift also uses it
        // up.
        if (Vector3.Distance(startPos, transform.position) >= distance)
        {
            Destroy(gameObject);
        }
        float deltaMove = d_speed * Time.deltaTime;

        // Example with startX 1: past x 3 the file turns left, and below x -1 it turns right.
        if (transform.position.x > startX + 2)
        {
            speedLR = -10;
        }
        if (transform.position.x < startX - 2)
        {
            speedLR = 10;
        }

        file.transform.Rotate(Vector3.up * rSpeed);
        transform.Translate(speedLR * Time.deltaTime, 0, deltaMove);

        // The sphere is centred on the spinning child model, not on the root.
        Collider[] cols = Physics.OverlapSphere(file.transform.position, d_radius, (int)hitLayers);

        foreach (Collider col in cols)
        {
            
            // Colliders are expected to be direct children of the object holding Health.
            Health health = col.transform.parent.GetComponent<Health>();
            if (health)
            {
                health.GetKilledType = BarrierKilledType.BySkill;
                // Barrier is looked for on the parent first, then on the collider itself.
                Barrier barrier = col.transform.parent.GetComponent<Barrier>()??col.transform.GetComponent<Barrier>();
                float curDamage = d_damage;
                if (barrier != null)
                {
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
                        // A boss hit takes kBossDamageRate times the damage and destroys the file.
                        // Other hits let it pass on and hit again.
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
