using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skate screen: one row a skate in UserInfo.SkateInfos with its level and lock.
/// </summary>
public class StateSkate : SceneState
{
    void Start()
    {
        UIStateManager.share.ShowCommon(true);

        GameObject buttonReturn = GenericHelper.FindChildByName(gameObject, "Button - Return", true);
        UIEventListener.Get(buttonReturn).onClick = OnReturn;

        GameObject grid = GenericHelper.FindChildByName(gameObject, "Grid", true);
        GameObject template = GenericHelper.FindChildByName(grid, "Template_Item", true);
        foreach (KeyValuePair<int, SkateInfo> pair in GameDataMng.UserInfo.SkateInfos)
        {
            GameObject row = NGUITools.AddChild(grid, template);
            row.SetActive(true);
            GenericHelper.FindChildWidgetByName<UILabel>(row, "Name", true).text = GameDataMng.GameInfo.skateData[pair.Key].name;
            GenericHelper.FindChildWidgetByName<UILabel>(row, "Level", true).text = string.Format("Lv.{0}/{1}", pair.Value.level, pair.Value.GetMaxLevel());
            GenericHelper.FindChildByName(row, "locked", true).SetActive(!pair.Value.isUnlock);
        }
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    void OnReturn(GameObject go)
    {
        // This screen can be opened straight from loading, so it returns to the main menu, as the
        // role and weapon screens do.
        UIStateManager.share.ToStateMainMenu();
    }
}
