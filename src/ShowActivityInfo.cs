/*
 * Lists an activity's rewards in the grid: one item per entry of GetReward, labelled with x and
 * the entry's count. Each icon is chosen by the entry's position rather than its key.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowActivityInfo : StateShowContent<ActivityInfo> {
    private ActivityInfo info;
    public override void Init(ActivityInfo info)
    {
        // Stored before the base call and ShowRewards because SetItem reads this field, not the
        // method's parameter.
        this.info = info;
        base.Init(info);
        ShowRewards(info);
    }

    public override void ShowRewards(ActivityInfo info)
    {
        Dictionary<int, int> rewards = info.GetReward();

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

        // Dictionary enumeration order decides which entry gets which icon. The fourth entry and
        // any later ones all use icon 4.
        if (index == 0)
        {
            icon.spriteName = info.GetIcon1();
        }
        else if (index == 1)
        {
            icon.spriteName = info.GetIcon2();
        }
        else if (index == 2)
        {
            icon.spriteName = info.GetIcon3();
        }
        else
        {
            icon.spriteName = info.GetIcon4();
        }

        SetGridPos();
    }
}
