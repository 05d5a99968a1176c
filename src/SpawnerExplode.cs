using UnityEngine;

/// <summary>
/// An explosion effect that hurts: Explode hurts the player when within the blast radius, and the
/// effect goes back to the pool after it has played.
/// </summary>
public class SpawnerExplode : MonoBehaviour
{
    const float kLifeTime = 1.5f;

    public void Explode(float damage, float radius)
    {
        if (Vector3.Distance(PlayerShoot.instance.transform.position, transform.position) < radius)
        {
            PlayerShoot.instance.OnDamage(damage);
        }
        StartCoroutine(Spawner.Kill(gameObject, kLifeTime));
    }
}
