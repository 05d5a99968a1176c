/*
 * Spawns one Curse at the launcher's pose and configures it from weaponData. Start only defers to
 * the base launcher.
 */
using UnityEngine;

public class CurseLauncher : Launcher {

    protected override void Start()
    {
        base.Start();
    }

    protected override void CreateObj()
    {
        GameObject clone = Spawner.Spawn(obj, transform.position, transform.rotation);

        //设置子弹参数
        Curse scr = clone.GetComponent<Curse>();
        scr.Config(weaponData);
    }

}
