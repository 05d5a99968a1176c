using UnityEngine;

/// <summary>
/// An enemy that runs at the player and blows itself up (BoomMan). Explode spawns the explosion at
/// explosionPosition (or the enemy) and hurts the player within barrierData.weaponInfo by
/// barrierData.weaponDamage.
/// </summary>
public class ExplodeEnemy : Barrier
{
    public float m_speedSmoothing = 2.0f;

    protected float d_forwardSpeed = 0f;

    protected void Explode()
    {
        Transform at = explosionPosition ? explosionPosition : _transform;
        GameObject explodeObject = Spawner.Spawn(kExplosionPrefab, at.position, at.rotation);

        SpawnerExplode explode = explodeObject.GetComponent<SpawnerExplode>();
        if (explode == null)
        {
            explode = explodeObject.AddComponent<SpawnerExplode>();
        }
        explode.Explode(barrierData.weaponDamage, barrierData.weaponInfo);
    }
}
