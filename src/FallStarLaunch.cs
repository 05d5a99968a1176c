/*
 * Drops stars on the player's area. DelegateMethod plays a star effect attached to the player, and
 * CreateObj spawns each Star 10 units up and 20 units ahead of the player along world z,
 * configured from weaponData.
 */
using UnityEngine;

public class FallStarLaunch : Launcher {

    const string cloneFxName = "fx_skillattack_star";
    Transform _player;

    protected override void Start()
    {
        base.Start();
        _player = PlayerShoot.instance.gameObject.transform;
    }

    protected override void DelegateMethod()
    {
        // A pooled effect that is already there is restarted by turning it off and on, not spawned
        // a second time.
        if (cloneFx != null)
        {
            cloneFx.SetActive(false);
            cloneFx.SetActive(true);
        }
        else
        {
            cloneFx = Spawner.Spawn(cloneFxName, Vector3.zero, Quaternion.identity);
        }
        // The effect's local pose is kept, so it sits at the player's origin and follows the
        // player.
        cloneFx.transform.SetParent(_player.transform, false);
    }

    protected override void CreateObj()
    {
        // forward times 10 times 2 gives 20 units along world z. No randomness is added, so every
        // star starts at the same offset.
        Vector3 target = _player.position + Vector3.up * 10 + Vector3.forward * 10 * 2;
        GameObject clone = Spawner.Spawn(obj, target, Quaternion.identity);
        Star scr = clone.GetComponent<Star>();
        scr.Config(weaponData);
    }

}
