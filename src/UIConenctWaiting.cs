/*
 * Creates a connection-waiting panel from a prefab under a parent and attaches this component to
 * it. The one-argument Create uses the scene UI root and returns null when there is none. The
 * callback is only stored in mcallback.
 */
using System;
using UnityEngine;

public class UIConenctWaiting : MonoBehaviour
{
    /// <summary>
    /// 等待方式1
    /// </summary>
    private GameObject labelContent; 
    public System.Action<int> mcallback;
    public static UIConenctWaiting Create(System.Action<int> callback = null)
    {
        if (SceneState.mUIRoot)
        {
            // Returns null when SceneState.mUIRoot is not set.
            return UIConenctWaiting.Create(SceneState.mUIRoot, callback);
        }
        return null;
    }
    
    public static UIConenctWaiting Create(GameObject parent, System.Action<int> callback)
    {
        Transform tran = parent.transform;

        GameObject obj = Resources.Load<GameObject>("UI/Prefab/UIprefab/" + "Panel - Connect");
        GameObject go = GameObject.Instantiate(obj) as GameObject;
        UIConenctWaiting mb = go.AddComponent<UIConenctWaiting>();
        // worldPositionStays is false, so the panel keeps its prefab-local layout under the
        // parent.
        go.transform.SetParent(tran, false);
        mb.mcallback = callback;
        return mb;
    }
    

    private void DestroyMe()
    {
        Destroy(this.gameObject);
    }
}
