//Description:The script for dagger
using UnityEngine;

[AddComponentMenu("Weapon/Dagger")]

public class Dagger : Weapon  
{

	public GameObject effectBeam;//激光
    public LayerMask hitLayers; 

	protected override void  Start()
	{
        base.Start ();
        // OnEnable reads this, so its reset is skipped on the first enable, which Unity runs
        // before Start.
        d_started = true;

        effectBeam.SetActive(false);
	}

	void OnEnable()
	{
	    InheritOnEnable(true);
		if (d_started)
        {
            d_fireSwitch = false; ;

            effectBeam.SetActive(false);
            if (_audio)
            {
                _audio.Stop();
            }
        }
	}

	void OnDisable()
	{
        InheritOnEnable(false);
	}

	// Update is called once per frame
	void  Update () 
	{
		// Update does nothing while the game is paused, so no damage is dealt then.
		if (System.Math.Abs(Time.timeScale) <= 0)
        {
            return;
        }
        if (d_fireSwitch)
        {
            // Damage is applied on every frame while fire is held, so the damage per second grows
            // with the frame rate.
            Wield();
        }
	}
	
	/// <summary>
	/// OnStartFire starts the audio but does not show effectBeam; only the stop and reset paths
	/// touch it.
	/// </summary>
	public override void OnStartFire()
	{
        if (Time.timeScale == 0)
        {
            return;
        }
		d_fireSwitch = true;
		if(_audio && !_audio.isPlaying)
		{
			_audio.Play();
		}
	}
	
	public override void OnStopFire()
	{
		d_fireSwitch = false;

        effectBeam.SetActive(false);
        if (_audio)
        {
            _audio.Stop();
        }
	}
	
	void Wield()
	{
        // The sphere is centred on the player, not on the weapon. Its radius is the weapon's
        // range, and only the "Rayhit" layer is hit.
        int enemyLayer = LayerMask.NameToLayer("Rayhit");
        Collider[] cols = Physics.OverlapSphere(PlayerShoot.instance.transform.position, weaponData.GetBaseData().range,(1<<enemyLayer));
        foreach (Collider col in cols)
        {
            // A target with several child colliders in range is damaged once per collider on each
            // frame.
            Health health = col.transform.parent.GetComponent<Health>();
            if (health)
            {
                Barrier barrier = col.transform.parent.GetComponent<Barrier>() ?? col.transform.GetComponent<Barrier>();
                float curDamage = weaponData.GetDamage();
                if (barrier != null)
                {
                    curDamage = curDamage * Utility.HarmRate();
                }
                health.OnDamage(curDamage);
            }
        }
	}
}
