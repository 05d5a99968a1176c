/*
 * Lists a mission's rewards in the grid, one item per entry of GetRewards with an x-count label.
 * Icons are set by position, and only for the first two entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowMissionInfo : StateShowContent<MissionInfo> {
    private MissionInfo info;
    public override void Init(MissionInfo info)
    {
        // Stored first because SetItem reads this field rather than the parameter.
        this.info = info;
        base.Init(info);
        ShowRewards(info);
    }

    public override void ShowRewards(MissionInfo info)
    {
        Dictionary<int, int> rewards = info.GetRewards();

        int index = 0;
        foreach (KeyValuePair<int, int> reward in rewards)
        {
            rewardNum++;

            GameObject item = NGUITools.AddChild(grid, itemPrefab);
            item.SetActive(true);
            SetItem(item, reward.Value, index);

            index++;
        }
    }

    private void SetItem(GameObject item, int num, int index)
    {

        UISprite icon = GenericHelper.FindChildWidgetByName<UISprite>(item, "Sprite", true);
        UILabel numLabel = GenericHelper.FindChildWidgetByName<UILabel>(item, "Label", true);

        numLabel.text = "x" + num;

        // Items from the third entry on get no icon assignment and keep the sprite of the prefab
        // copy.
        if (index == 0)
        {
            icon.spriteName = info.GetIcon1();
        }
        else if(index == 1)
        {
            icon.spriteName = info.GetIcon2();
        }

        SetGridPos();
    }
}
