//Description:The base of the player's weapons
using UnityEngine;

/// <summary>
/// A player weapon held by Arsenal (or the tank). While its fire switch is on it shoots at the
/// target GSModuleScore.HitDetermine finds, at most GetRate() times a second. The off-hand copy and
/// the component weapon follow the main one.
/// </summary>
[AddComponentMenu("Weapon/Weapon")]
public class Weapon : MonoBehaviour
{
    public WeaponInfo weaponData;

    /// <summary>
    /// The copy held in the other hand; it fires with this one only when its isBothShoot is set.
    /// </summary>
    public Weapon offHandWeapon;
    public bool isOffHand;
    public bool isBothShoot;
    public bool isComponent;
    /// <summary>
    /// The extra weapon mounted on componentTF.
    /// </summary>
    public Weapon componentWeapon;
    public Transform componentTF;

    protected bool d_started = false;
    protected bool d_fireSwitch = false;
    protected AudioSource _audio;

    float d_lastFireTime = -1;

    protected virtual void Start()
    {
        _audio = GetComponent<AudioSource>();
        d_started = true;
    }

    void OnEnable()
    {
        InheritOnEnable(true);
    }

    void OnDisable()
    {
        InheritOnEnable(false);
    }

    /// <summary>
    /// Subclasses with their own OnEnable/OnDisable call this. The off-hand copy hangs under the
    /// other hand, so it is shown and hidden with this weapon.
    /// </summary>
    protected void InheritOnEnable(bool enable)
    {
        if (offHandWeapon)
        {
            offHandWeapon.gameObject.SetActive(enable);
        }
    }

    void Update()
    {
        Vector3 target;
        bool shootingButton;
        bool hit = GSModuleScore.instance.HitDetermine(weaponData.GetBaseData().range, out target, out shootingButton);
        if (hit)
        {
            AimedFrontSight(shootingButton);
        }
        if (hit && d_fireSwitch)
        {
            if (Time.time > d_lastFireTime + 1 / weaponData.GetRate())
            {
                OnFire(target);
                d_lastFireTime = Time.time;
            }

            UpdateWeaponBlend(weaponData.GetWeaponType());
        }
    }

    /// <summary>
    /// One shot along the crosshair's ray, from the camera to the target: the first enemy box
    /// (layer Rayhit) on it takes the weapon's damage.
    /// </summary>
    public virtual void OnFire(Vector3 target)
    {
        Vector3 origin = Camera.main.transform.position;
        RaycastHit hit;
        if (Physics.Raycast(origin, target - origin, out hit, Vector3.Distance(origin, target), 1 << LayerMask.NameToLayer("Rayhit")))
        {
            Health health = hit.transform.GetComponentInParent<Health>();
            if (health)
            {
                Barrier barrier = health.GetComponent<Barrier>();
                float curDamage = weaponData.GetDamage();
                if (barrier != null)
                {
                    curDamage = curDamage * Utility.HarmRate();
                }
                health.OnDamage(curDamage);
            }
        }
    }

    /// <summary>
    /// Called every frame while the player shoots; firing cannot start while the game is paused.
    /// </summary>
    public virtual void OnStartFire()
    {
        if (Time.timeScale == 0)
        {
            return;
        }

        d_fireSwitch = true;
        if (_audio && !_audio.isPlaying)
        {
            _audio.Play();
        }
        if (offHandWeapon && offHandWeapon.isBothShoot)
        {
            offHandWeapon.OnStartFire();
        }
        if (componentWeapon)
        {
            componentWeapon.OnStartFire();
        }
    }

    public virtual void OnStopFire()
    {
        d_fireSwitch = false;
        if (_audio)
        {
            _audio.Stop();
        }
        if (offHandWeapon)
        {
            offHandWeapon.OnStopFire();
        }
        if (componentWeapon)
        {
            componentWeapon.OnStopFire();
        }
    }

    public void SetAudioVolume(float volume)
    {
        if (_audio)
        {
            _audio.volume = volume;
        }
    }

    /// <summary>
    /// Pausing the game silences the firing sound; the next OnStartFire plays it again.
    /// </summary>
    public void PauseAudio()
    {
        if (_audio)
        {
            _audio.Pause();
        }
    }

    /// <summary>
    /// Tints the crosshair red while it lies on something that hits the player, white otherwise.
    /// </summary>
    protected void AimedFrontSight(bool shooting)
    {
        foreach (UISprite sprite in GSModuleScore.instance.frontSightParent.GetComponentsInChildren<UISprite>())
        {
            sprite.color = shooting ? Color.red : Color.white;
        }
    }

    /// <summary>
    /// The player's upper body takes the pose of this weapon type.
    /// </summary>
    protected void UpdateWeaponBlend(int weaponType)
    {
        PlayerShoot.instance.GetPlayerAnimator().SetWeaponBlend(weaponType);
    }
}
