/*
 * Runs an enemy that stays in place and fires a burst of projectiles once it is in front of the
 * player. It replaces the base idle behaviour: the first idle frame with the enemy ahead starts
 * the FireSerialBullet coroutine, and once the enemy is no longer ahead it moves to Disposed. On
 * death it plays its AudioSource and stops the coroutine before the base death handling runs.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Barrier/Armed Static Enemy")]
public class ArmedStaticEnemy : Barrier
{
    AudioSource _enemyDead;
    private bool isFight = false;
    public bool isMissile = true;
    bool isFirst = true;

    private void Start()
    {
        InitBarrier();

        _enemyDead = gameObject.GetComponent<AudioSource>();
    }

    /// <summary>
    /// A positive dot product means the enemy lies in the player's forward half-space; zero or
    /// negative counts as passed.
    /// </summary>
    protected override void CustomIdle(Vector3 player_forward, Vector3 toward_barrier)
    {
        float dp = Vector3.Dot(player_forward, toward_barrier);
        if (dp > 0)
        {
            if (null != gameObject.GetComponent<Health>())
            {
                Health _health = gameObject.GetComponent<Health>();
                if (!_health.IsFirstHit())
                {
                    DisplayHpBar(true);
                    UpdateHpBar();
                }
            }
            // Only the first qualifying frame sets isFight, because isFirst is cleared below. The
            // next frame takes the else branch, so the coroutine is started once per enemy.
            if (!isFight && isFirst)
            {
                isFight = true;
            }
            else
            {
                isFight = false;
            }
        }
        else
        {
            DisplayHpBar(false);
            // Disposed runs CustomDisposed, which is empty in Barrier, so a passed enemy stops all
            // per-frame work.
            d_state = BarrierState.Disposed;
        }


        if (isFight)
        {
            isFirst = false;
            StartCoroutine("FireSerialBullet");
        }
    }

    /// <summary>
    /// Fires up to 100 shots, checking every 0.3 s. A shot goes off only once weaponCD has passed
    /// since the last one, so with weaponCD 1 the spacing is about 1.2 s. The first shot waits
    /// until game time passes weaponCD.
    /// </summary>
    IEnumerator FireSerialBullet()
    {
        int bulletCount = 100;
        float lastFireTime = 0f;
        while (bulletCount > 0)
        {
            if(Time.time > lastFireTime + barrierData.weaponCD)
            {
                if (m_bulletEffect)
                {
                    m_bulletEffect.SetActive(true);
                }
                barrierAnimator.SetAttack();
                GameObject bulletObj = Spawner.Spawn(this.bulletName, m_bulletMuzzle.position, m_bulletMuzzle.rotation);
                WeaponData wd = new WeaponData();
                wd.damage = barrierData.weaponDamage;
                wd.speed = barrierData.weaponInfo;
                wd.speedY = barrierData.speedY;
                wd.range = barrierData.weaponDistance;
                if (!Mathf.Approximately(barrierData.g_time, 0f))
                {
                    // Gives an arc that returns to launch height after g_time. For example, speedY
                    // 5 and g_time 2 give gravity 5. A zero g_time is skipped to avoid dividing by
                    // zero.
                    wd.gravity = 2 * wd.speedY / barrierData.g_time;
                }
                if (isMissile)
                {
                    SpawnerMissile _missile = bulletObj.GetComponent<SpawnerMissile>();
                    _missile.Config(wd);
                }
                else
                {
                    SpawnerVirtualBullet _bullet = bulletObj.GetComponent<SpawnerVirtualBullet>();
                    _bullet.dist = 1000f;
                }
                lastFireTime = Time.time;
                bulletCount--;
            }
            yield return new WaitForSeconds(0.3f);
            // Runs after every wait, fired or not, so the attack pose and muzzle effect last at
            // most 0.3 s.
            barrierAnimator.SetIdle();
            if (m_bulletEffect)
            {
                m_bulletEffect.SetActive(false);
            }
        }
    }
    
    protected override void CustomDie()
    {
        if (_enemyDead != null)
        {
            _enemyDead.volume = GameDataMng.UserSetting.AudioVolume * 0.5f;
            _enemyDead.Play();
        }
        // Stops the burst so a dead enemy no longer fires.
        StopAllCoroutines();
        base.CustomDie();
    }
}
