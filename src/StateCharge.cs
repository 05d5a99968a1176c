using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Charge (top-up) screen: one UIChargeItem row a ChargeConfig entry. SwitchPanel(idx) shows the
/// rows that sell item idx (1 gold, 2 diamonds, 3 energy) and hides the rest.
/// </summary>
public class StateCharge : SceneState
{
    private GameObject grid;
    private List<UIChargeItem> items = new List<UIChargeItem>();
    private List<ChargeConfig> configs = new List<ChargeConfig>();
    private bool m_start = false;

    /// <summary>
    /// SwitchPanel calls Start by hand, because UIStateManager calls it right after entering, before
    /// Unity's own Start; the m_start guard keeps the rows from being built twice.
    /// </summary>
    void Start()
    {
        if (m_start)
        {
            return;
        }
        m_start = true;

        UIStateManager.share.ShowCommon(true);

        GameObject buttonReturn = GenericHelper.FindChildByName(gameObject, "Button - Return", true);
        UIEventListener.Get(buttonReturn).onClick = OnReturn;

        grid = GenericHelper.FindChildByName(gameObject, "Grid", true);
        GameObject template = GenericHelper.FindChildByName(grid, "Template_Item", true);

        // Rows are numbered from 1 within each product, which picks the row's icon.
        Dictionary<int, int> indexes = new Dictionary<int, int>();
        foreach (KeyValuePair<int, ChargeConfig> kvp in GameDataMng.GameInfo.ChargeConfig)
        {
            ChargeConfig config = kvp.Value;
            int index;
            indexes.TryGetValue(config.ProductID, out index);
            index++;
            indexes[config.ProductID] = index;

            GameObject row = NGUITools.AddChild(grid, template);
            row.SetActive(true);
            UIChargeItem item = row.AddComponent<UIChargeItem>();
            item.Init(gameObject, config, index);
            items.Add(item);
            configs.Add(config);
        }

        SwitchPanel(GameRuntimeData.chargeChooseId);
    }

    public void SwitchPanel(int idx)
    {
        Start();
        for (int i = 0; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(configs[i].ProductID == idx);
        }
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    public void Refresh()
    {
        foreach (UIChargeItem item in items)
        {
            item.Init();
        }
    }

    void OnReturn(GameObject go)
    {
        UIStateManager.share.ToStateLast();
    }
}
