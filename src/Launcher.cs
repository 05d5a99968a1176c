using UnityEngine;
using System.Collections;

/// <summary>
/// A skill weapon that throws a projectile instead of shooting: each shot runs DelegateMethod at
/// once, then CreateObj after delayTime, which spawns obj and hands it weaponData.
/// </summary>
public class Launcher : Weapon
{
    /// <summary>
    /// The projectile prefab.
    /// </summary>
    public GameObject obj;
    public float delayTime = 0.2f;

    /// <summary>
    /// An effect a launcher may keep between shots.
    /// </summary>
    protected GameObject cloneFx;

    public override void OnFire(Vector3 target)
    {
        DelegateMethod();
        StartCoroutine(CreateObj(delayTime));
    }

    protected virtual void DelegateMethod()
    {
    }

    protected virtual void CreateObj()
    {
    }

    protected IEnumerator CreateObj(float delay)
    {
        yield return new WaitForSeconds(delay);
        CreateObj();
    }
}
