/*
 * Launches a volley of three balls. DelegateMethod starts a coroutine that waits delayTime before
 * each spawn, so with delayTime 0.2 the balls appear at 0.2, 0.4 and 0.6 s. Each ball is spawned
 * at the launcher's pose and configured from weaponData.
 */
using UnityEngine;
using System.Collections;

public class BasketballLauncher : Launcher {

    const int ballNum = 3;

    protected override void DelegateMethod()
    {
        StartCoroutine(CreateObj(delayTime));
    }

    IEnumerator CreateObj(float delay)
    {
        for (int i = 0; i < ballNum; i++)
        {
            yield return new WaitForSeconds(delay);

            SpawnerObj();
        }
    }

    void SpawnerObj()
    {
        GameObject clone = Spawner.Spawn(obj, transform.position, transform.rotation);

        Basketball scr = clone.GetComponent<Basketball>();
        scr.Config(weaponData);
    }

}
