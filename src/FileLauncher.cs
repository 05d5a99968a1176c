/*
 * Spawns one FileObjScr at the launcher's pose and configures it from weaponData.
 */
using UnityEngine;

public class FileLauncher : Launcher {

    protected override void CreateObj()
    {
        GameObject clone = Spawner.Spawn(obj, transform.position, transform.rotation);

        //设置子弹参数
        FileObjScr scr = clone.GetComponent<FileObjScr>();
        scr.Config(weaponData);
    }
}
