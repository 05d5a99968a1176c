using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skate screen: one row a skate in UserInfo.SkateInfos with its level and lock; tapping an
/// unlocked skate makes it the one used in the run (UserInfo.currentSkate) and saves.
/// </summary>
public class StateSkate : SceneState
{
    private Dictionary<GameObject, int> rows = new Dictionary<GameObject, int>();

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
            UIEventListener.Get(row).onClick = OnSelect;
            rows.Add(row, pair.Key);
        }
        grid.GetComponent<UIGrid>().repositionNow = true;

        ShowSelected();
    }

    void ShowSelected()
    {
        foreach (KeyValuePair<GameObject, int> pair in rows)
        {
            GenericHelper.FindChildByName(pair.Key, "Select", true).SetActive(pair.Value == GameDataMng.UserInfo.currentSkate);
        }
    }

    void OnSelect(GameObject go)
    {
        int id = rows[go];
        // A locked skate cannot be used yet.
        if (!GameDataMng.UserInfo.SkateInfos[id].isUnlock)
        {
            return;
        }
        GameDataMng.UserInfo.currentSkate = id;
        UserInfoUtil.Save();
        ShowSelected();
    }

    void OnReturn(GameObject go)
    {
        // This screen can be opened straight from loading, so it returns to the main menu, as the
        // role and weapon screens do.
        UIStateManager.share.ToStateMainMenu();
    }
}
