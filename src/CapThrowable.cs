/*
 * Spawns one Cap at the launcher's pose and configures it from weaponData.
 */
using UnityEngine;

public class CapThrowable : Launcher
{

    protected override void CreateObj()
    {
        GameObject clone = Spawner.Spawn(obj, transform.position, transform.rotation);

        //设置子弹参数
        Cap scr = clone.GetComponent<Cap>();
        scr.Config(weaponData);
    }
}
