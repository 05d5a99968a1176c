/*
 * Spawns one BowlingBall at the launcher's position and rotation and configures it from
 * weaponData. Start only defers to the base launcher.
 */
using UnityEngine;

public class Bowling : Launcher {

    protected override void Start()
    {
        base.Start();
    }

    protected override void CreateObj()
    {
        GameObject clone = Spawner.Spawn(obj, transform.position, transform.rotation);

        BowlingBall scr = clone.GetComponent<BowlingBall>();
        scr.Config(weaponData);
    }

}
