using UnityEngine;

/// <summary>
/// A pickup on the track. When the player touches its CollectBox (or the magnet reaches it) it
/// gives what its dropData.type names (score, a skill, the tank or a free treasure), its reward
/// icon flies to the HUD and the drop is gone.
/// </summary>
public class Drop : MonoBehaviour
{
    public bool calculateBezier;

    [HideInInspector] public DropData dropData;
    /// <summary>
    /// Arc length along the track of where the drop was placed.
    /// </summary>
    [HideInInspector] public float bezierLength;
    /// <summary>
    /// Signed distance from the track: positive on its right side.
    /// </summary>
    [HideInInspector] public float bezierDistance;

    bool d_collected = false;

    void Start()
    {
        foreach (TriggerBox box in GetComponentsInChildren<TriggerBox>(true))
        {
            box.triggerSignals = OnCollect;
        }
    }

    void OnCollect(string tagName, GameObject other)
    {
        if (d_collected || !other.CompareTag("Player"))
        {
            return;
        }
        d_collected = true;

        switch (dropData.type)
        {
            case 0:
                GameScore.Score += dropData.buff;
                break;
            case 1:
                PlayerSkill.Share.OnSkill(dropData);
                break;
            case 2:
                PlayerShoot.instance.OnShapeShift(dropData);
                break;
            case 3:
                GameRuntimeData.freeTreasureInGame++;
                break;
        }
        GSModuleScore.instance.OnSetRewardNumber(dropData);
        Destroy(gameObject);
    }
}
