/*
 * A held beam weapon. While fire is on and GSModuleScore reports a hit inside the weapon's range,
 * it deals capsule-swept damage toward the aimed point at most GetRate times per second.
 * OnStartFire and OnStopFire switch the beam, its audio and the player's special-weapon state.
 * OnEnable resets them, and from the second enable on it attaches a pooled hit effect to the beam.
 */
using UnityEngine;

public class CurseAttack : Weapon {

    /// <summary>
    /// A Resources path, loaded once in Awake.
    /// </summary>
    const string bulletFxName = "Effects/Skill/fx_zuzhou_attack";
    public GameObject effectBeam;//激光
    public LayerMask hitLayers; 

    //瞄准后的第一枪施放将在此刻之后
    float d_lastFireTime = -1;
    Transform d_laserTF;

    GameObject      bulletEffect;
    GameObject      bulletKilled;

    /// <summary>
    /// False until the first OnEnable ends, so the hit effect is spawned only on later enables.
    /// </summary>
    bool isBulletEffect = false;

	protected override void  Start()
	{
        base.Start ();
        // Unity calls OnEnable before Start on the first enable, so the reset in OnEnable only
        // runs once Start has set this.
        d_started = true;
        d_laserTF = effectBeam.transform;

        effectBeam.SetActive(false);
	}

	void OnEnable()
	{
        InheritOnEnable(true);

	    // Gives full weight to the upper-body animation layer while this weapon is out.
	    PlayerShoot.instance.GetPlayerAnimator().SetUpperWeight(1);
        if (d_started)
        {
            d_fireSwitch = false;

            effectBeam.SetActive(false);
            if (_audio)
            {
                _audio.Stop();
            }
        }
        if (isBulletEffect)
        {
            bulletKilled = Spawner.Spawn(bulletEffect, Vector3.zero, Quaternion.identity);
            bulletKilled.transform.parent = effectBeam.transform;
            bulletKilled.transform.localPosition = Vector3.zero;
        }
        isBulletEffect = true;
	}

    void Awake()
    {
        bulletEffect = Resources.Load(bulletFxName) as GameObject;
    }

	void OnDisable()
	{
        InheritOnEnable(false);
	}

    void Update()
    {
        Vector3 target;
        bool shootingButton;
        bool hit = GSModuleScore.instance.HitDetermine(weaponData.GetBaseData().range, out target, out shootingButton);
        //恢复瞄准点
        if (hit)
        {
            AimedFrontSight(shootingButton);
        }
        //发射子弹
        if (hit && d_fireSwitch)
        {
            // With a rate of 5, shots are at least 0.2 s apart, even though the beam is drawn
            // every frame.
            if (Time.time > d_lastFireTime + 1 / weaponData.GetRate())
            {
                OnFire(target);
                d_lastFireTime = Time.time;
            }

            // Blending is updated only while the weapon is actually firing on a hit.
            UpdateWeaponBlend(weaponData.GetWeaponType());
        }
         
    }

    public override void OnFire(Vector3 target)
    {
        Quaternion aimRotation = Quaternion.FromToRotation(d_laserTF.forward, (target-d_laserTF.position));
        Vector3 point1 = d_laserTF.position;
        Vector3 point2 = point1 + Vector3.up * 2;
        Vector3 dir = aimRotation * d_laserTF.forward;
        // A capsule of radius 2, running from the beam to 2 units above it, is swept 100 units
        // toward the target. Each Health crossed takes base damage, scaled by HarmRate when it has
        // a Barrier. There is no boss multiplier and no kill type here.
        RaycastHit[] hits = Physics.CapsuleCastAll(point1,point2,2, dir, 100, hitLayers.value);

        foreach (RaycastHit hit in hits)
        {
            Health health = hit.transform.parent.GetComponent<Health>()??hit.transform.GetComponent<Health>();
            if (health)
            {
                Barrier barrier = health.transform.GetComponent<Barrier>();
                float curDamage = weaponData.GetBaseData().damage;
                if (barrier != null)
                {
                    curDamage = curDamage * Utility.HarmRate();
                }
                health.OnDamage(curDamage);
            }
        }

    }

    public override void OnStartFire()
    {
        // Fire cannot start while the game is paused.
        if (Time.timeScale == 0)
        {
            return;
        }

        d_fireSwitch = true;

        effectBeam.SetActive(true);
        if (_audio && !_audio.isPlaying)
        {
            _audio.Play();
        }
        PlayerShoot.instance.SetSpecialWeapon(true);
    }


    public override void OnStopFire()
    {
        d_fireSwitch = false;

        // Returns the hit effect spawned in OnEnable to the pool.
        Spawner.Kill(bulletKilled);

        effectBeam.SetActive(false);
        if (_audio)
        {
            _audio.Stop();
        }
        // Tells PlayerShoot the special weapon has stopped, undoing OnStartFire.
        PlayerShoot.instance.SetSpecialWeapon(false);
    }
}
