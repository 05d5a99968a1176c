// Stand-in for the runtime mesh batcher (RuntimeMeshBatcher, MeshBatcherGridType): it combines the
// meshes under an object into few draw calls. Nothing is drawn here, so there is nothing to combine:
// CombineMeshes makes no combined object (null) and UncombineMeshes has nothing to undo.
using System.Collections.Generic;
using UnityEngine;

public enum MeshBatcherGridType
{
    NoGrid = 0
}

public static class RuntimeMeshBatcher
{
    /// <summary>The object whose layer or tag picks the meshes to combine.</summary>
    public static GameObject rmbGameObjectOfLayerOrTag;

    /// <summary>The original objects of each combined object, to restore them when uncombining.</summary>
    public static Dictionary<GameObject, GameObject[]> originalObjectReferences = new Dictionary<GameObject, GameObject[]>();

    public static GameObject CombineMeshes(GameObject parent, string tagName, bool useLayer, int layerMask, bool destroyOriginals, bool keepColliders, bool addMeshColliders, MeshBatcherGridType gridType, float gridSize)
    {
        return null;
    }

    public static void UncombineMeshes(GameObject combinedParent)
    {
    }
}
