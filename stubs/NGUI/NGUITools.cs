// Stand-in for NGUI 3's NGUITools: AddChild.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent, reset to the parent's origin (position zero,
    /// no rotation, scale one) and on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}
