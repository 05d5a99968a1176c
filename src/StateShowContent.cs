using UnityEngine;

/// <summary>
/// Base of the reward popups (ShowActive, ShowActivityInfo, ShowMissionInfo) added to a
/// "Panel - GetShowContent" instance: Init finds the popup's grid and item template and wires its
/// close button; the subclass adds one item a reward under grid, counts them in rewardNum and
/// calls SetGridPos to lay them out.
/// </summary>
public abstract class StateShowContent<T> : MonoBehaviour
{
    protected int rewardNum;
    protected GameObject grid;
    protected GameObject itemPrefab;

    public virtual void Init(T data)
    {
        grid = GenericHelper.FindChildByName(gameObject, "Grid", true);
        itemPrefab = GenericHelper.FindChildByName(gameObject, "Item", true);
        rewardNum = 0;

        GameObject buttonClose = GenericHelper.FindChildByName(gameObject, "ButtonClose", true);
        UIEventListener.Get(buttonClose).onClick = (go) =>
        {
            Destroy(gameObject);
        };
    }

    public abstract void ShowRewards(T data);

    /// <summary>
    /// Lays the items out in a row and centres the row on the popup.
    /// </summary>
    protected void SetGridPos()
    {
        UIGrid uiGrid = grid.GetComponent<UIGrid>();
        uiGrid.Reposition();
        Vector3 pos = grid.transform.localPosition;
        pos.x = -(rewardNum - 1) * uiGrid.cellWidth / 2f;
        grid.transform.localPosition = pos;
    }
}
