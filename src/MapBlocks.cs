/*
 * Declares name prefixes for terrain, air walls, death zones and trigger boxes, plus a block name
 * and a resource folder that are serialized but hidden in the inspector; the class has no
 * behaviour.
 */
using UnityEngine;

public class MapBlocks : MonoBehaviour
{
    const string fileParent = "Assets/Resources/";
    const string fileExtension = ".prefab";
    //---------------------------------------------------------------------
    const string terrainName = "Terr_";
    const string wallName = "AirWall_";
    const string deathName = "Death_";
    const string killGroundBoxName = "KillGroundbox";
    const string bumpBoxName = "Bumpbox";
    //---------------------------------------------------------------------

    [HideInInspector]
    public string      mapBlockName = "Blck_Twn";
    [HideInInspector]
    public string      mapBlockPath = "Prefabs/MapScenes/";
}
