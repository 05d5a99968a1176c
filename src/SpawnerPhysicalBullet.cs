using UnityEngine;

/// <summary>
/// Base of the thrown projectiles: Config takes damage, range, speed, gravity and time from the
/// weapon, and UpdateBullet, written by each projectile, moves it and hurts the enemy boxes (layer
/// Rayhit) within d_radius every frame.
/// </summary>
public class SpawnerPhysicalBullet : MonoBehaviour
{
    /// <summary>
    /// Damage on a boss is multiplied by this, and the projectile is spent on it.
    /// </summary>
    protected const float kBossDamageRate = 2f;

    /// <summary>
    /// Hit radius around the projectile, set on its prefab.
    /// </summary>
    [SerializeField]
    protected float d_radius = 1f;
    /// <summary>
    /// A kindled projectile deals burning damage; set on its prefab.
    /// </summary>
    [SerializeField]
    protected bool isKindled = false;

    protected Transform _transform;
    protected LayerMask hitLayers;
    protected float d_damage;
    protected float d_range;
    protected float d_speed;
    protected float d_gravity;
    protected float d_usedTime;
    /// <summary>
    /// The last target a burning hit reached.
    /// </summary>
    protected Health LastBodyHealth;

    void Awake()
    {
        _transform = transform;
        hitLayers = 1 << LayerMask.NameToLayer("Rayhit");
    }

    void Update()
    {
        UpdateBullet();
    }

    protected virtual void UpdateBullet()
    {
    }

    public void Config(WeaponInfo weapon)
    {
        WeaponData data = weapon.GetBaseData();
        d_damage = weapon.GetDamage();
        d_range = data.range;
        d_speed = data.speed;
        d_gravity = data.gravity;
        d_usedTime = data.usedTime;
    }

    /// <summary>
    /// Shows the model (the first child) only while the map is a shooting world.
    /// </summary>
    protected void WorldTypeChange()
    {
        WorldTypeChange(_transform.GetChild(0).gameObject);
    }

    protected void WorldTypeChange(GameObject model)
    {
        bool shootingWorld = MapManager.Share.CheckCurrentMapType(WorldType.ShooterMode)
            || MapManager.Share.CheckCurrentMapType(WorldType.FactoryMode)
            || MapManager.Share.CheckCurrentMapType(WorldType.BossMode);
        if (model.activeSelf != shootingWorld)
        {
            model.SetActive(shootingWorld);
        }
    }
}
