/*
 * Lists active rewards given as a map from reward key to count. It adds one grid item per entry,
 * showing the key's icon and an x-count label, then positions the grid once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowActive : StateShowContent<Dictionary<int, int>> {
    public override void Init(Dictionary<int ,int> dic)
    {
        base.Init(dic);
        ShowRewards(dic);
    }

    public override void ShowRewards(Dictionary<int, int> dic)
    {
        int index = 0;
        foreach (KeyValuePair<int, int> reward in dic)
        {
            rewardNum++;

            GameObject item = NGUITools.AddChild(grid, itemPrefab);
            item.SetActive(true);
            UISprite icon = GenericHelper.FindChildWidgetByName<UISprite>(item, "Sprite", true);
            UILabel num = GenericHelper.FindChildWidgetByName<UILabel>(item, "Label", true);
            // Icons are looked up by reward key, not by position, so every key needs an entry in
            // GameRuntimeData.activeIcons.
            icon.spriteName = GameRuntimeData.activeIcons[reward.Key];
            num.text = "x" + reward.Value;

            index++;
        }

        SetGridPos();
    }

}
