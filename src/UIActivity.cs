/*
 * Shows one activity panel from a list of ActivityInfo. Init reads the first entry's id and
 * chooses a layout: a scrolling item list, first-recharge rewards, a timed energy claim, or a
 * monthly sign-in grid. InitButton must run first on every pass, because it finds the shared
 * buttons and labels and hides everything under "bottom" so each layout turns on only its own
 * parts. The claim handlers GetChargeReward and GetPower update the player data, mark infos[0] as
 * rewarded, call Init again to redraw, open a result popup and save. listObjs holds the item rows
 * created for the current layout so the next layout can destroy them.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIActivity : MonoBehaviour
{
    /// <summary>
    /// Root that InitButton searches for the buttons and labels. Its child "bottom" holds the parts
    /// that are hidden on each pass.
    /// </summary>
    public GameObject anchorBottom;		//按钮控件池位置
    /// <summary>
    /// Drag area whose UIDragScrollView is pointed at whichever scroll view the current layout
    /// uses.
    /// </summary>
    public GameObject dragObj;			//拖动控件
    /// <summary>
    /// Rows created by NGUITools.AddChild for the current layout. ListClear destroys them before a
    /// layout adds new rows.
    /// </summary>
    private List<GameObject> listObjs = new List<GameObject>();
    /// <summary>
    /// The activity entries being shown. The layout choice and all single-entry layouts use only
    /// infos[0].
    /// </summary>
    List<ActivityInfo> infos = new List<ActivityInfo>();
    private GameObject activityTimeLabel;//时间
    private GameObject introducelabel;//介绍 
    private GameObject chargeButton;
    private GameObject powerButton;
    private GameObject signButton;
    private GameObject signRepairButton;

    /// <summary>
    /// 初始化各个按钮，隐藏各个按钮，显示其中一部分
    /// </summary>
    private void InitButton()
    {
        // Clears this runtime flag on every pass, so each redraw starts with it false.
        GameRuntimeData.isSetRepairButton = false;
        chargeButton = GenericHelper.FindChildByName(anchorBottom, "ReChargeButton");
        powerButton = GenericHelper.FindChildByName(anchorBottom, "PhysicalPowerButton");
        signButton = GenericHelper.FindChildByName(anchorBottom, "SignButton");
        signRepairButton = GenericHelper.FindChildByName(anchorBottom, "SignRepairButton");
        activityTimeLabel = GenericHelper.FindChildByName(anchorBottom, "ActivityTimeLabel");//时间
        introducelabel = GenericHelper.FindChildByName(anchorBottom, "IntroduceLabel");//介绍

        //初始化隐藏对象
        GameObject go = GenericHelper.FindChildByName(anchorBottom, "bottom");
        // Hides every direct child of "bottom", so only the parts switched on by the chosen case
        // are visible.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            go.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Expects at least one entry, since infos[0] is read right away. Each claim handler calls this
    /// again to redraw after changing data.
    /// </summary>
    public void Init(List<ActivityInfo> infos)
    {
        this.infos = infos;
        //初始化按钮
        InitButton();
        //显示描述
        activityTimeLabel.GetComponent<UILabel>().text = infos[0].GetFirstContent();
        introducelabel.GetComponent<UILabel>().text = infos[0].GetSecondContent();
        // infos[0].id picks the layout. Ids 1, 2, 4 and 5 use the generic list under different
        // scroll names. Any id outside 1 to 7 shows only the two labels.
        switch (infos[0].id)
        {
            case 1:
                CaseCommon("ScrollRun");
                break;
            case 2:
                CaseCommon("ScrollLand");
                break;
            case 3:
                CaseFirstCharge();
                break;
            case 4:
                CaseCommon("ScrollRecharge");
                break;
            case 5:
                CaseCommon("ScrollDraw");
                break;
            case 6:
                CasePower();
                break;
            case 7:
                CaseSign();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 通用状态
    /// </summary>
    void CaseCommon(string scrollName)
    {
        // The "Item" child of the scroll acts as a template: it is copied once per entry, and each
        // copy is switched on.
        GameObject scroll = GenericHelper.FindChildByName(this.gameObject, scrollName);
        GameObject grid = GenericHelper.FindChildByName(scroll, "Grid");
        GameObject item = GenericHelper.FindChildByName(scroll, "Item");

        scroll.SetActive(true);
        grid.SetActive(true);
        // Points the shared drag area at this scroll view so dragging scrolls the list being
        // shown.
        dragObj.GetComponent<UIDragScrollView>().scrollView = scroll.GetComponent<UIScrollView>();
        // Removes rows from any earlier pass, so a redraw does not stack a second set of rows.
        ListClear();
        for (int i = 0; i < infos.Count; i++)
        {
            GameObject go = NGUITools.AddChild(grid, item);
            go.SetActive(true);
            listObjs.Add(go);
            go.GetComponent<UIItemActivity>().Init(infos[i]);
        }

        // Asks the UIGrid to lay out its new children.
        grid.GetComponent<UIGrid>().repositionNow = true;

    }

	//首充状态
    void CaseFirstCharge()
    {
        // Four fixed reward slots. A reward dictionary with more than four pairs would index past
        // the labels list.
        GameObject reward1 = GenericHelper.FindChildByName(this.gameObject, "ReChargeReward1");
        UILabel label1 = GenericHelper.FindChildWidgetByName<UILabel>(reward1, "Label");
        GameObject reward2 = GenericHelper.FindChildByName(this.gameObject, "ReChargeReward2");
        UILabel label2 = GenericHelper.FindChildWidgetByName<UILabel>(reward2, "Label");
        GameObject reward3 = GenericHelper.FindChildByName(this.gameObject, "ReChargeReward3");
        UILabel label3 = GenericHelper.FindChildWidgetByName<UILabel>(reward3, "Label");
        GameObject reward4 = GenericHelper.FindChildByName(this.gameObject, "ReChargeReward4");
        UILabel label4 = GenericHelper.FindChildWidgetByName<UILabel>(reward4, "Label");
        List<UILabel> labels = new List<UILabel>();
        labels.Add(label1);
        labels.Add(label2);
        labels.Add(label3);
        labels.Add(label4);

        reward1.SetActive(true);
        reward2.SetActive(true);
        reward3.SetActive(true);
        reward4.SetActive(true);
        reward1.GetComponent<UISprite>().spriteName = infos[0].GetIcon1();
        reward2.GetComponent<UISprite>().spriteName = infos[0].GetIcon2();
        reward3.GetComponent<UISprite>().spriteName = infos[0].GetIcon3();
        reward4.GetComponent<UISprite>().spriteName = infos[0].GetIcon4();

        // Fills the slots in the dictionary's enumeration order, writing each amount as "x" plus
        // the value. For example, a value of 50 shows "x50".
        int i = 0;
        foreach (KeyValuePair<int, int> kvp in infos[0].GetReward())
        {
            labels[i].text = "x" + kvp.Value;
            i++;
        }

        GameObject chargeText = GenericHelper.FindChildByName(chargeButton, "Label");

        chargeButton.SetActive(true);
        // Three states. If the reward is already claimed, the button is disabled. If there is no
        // first recharge yet, it leads to the charge screen. Otherwise it claims the reward.
        if (infos[0].isReward)
        {
            //领取按钮禁用
            chargeText.GetComponent<UILabel>().text = "已领取";
            chargeButton.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            //没充值领取按钮禁用
            if (!GameDataMng.UserInfo.activityRecordInfo.isFirstRecharge)
            {
                chargeText.GetComponent<UILabel>().text = "前往充值";
                UIEventListener.Get(chargeButton).onClick = (go) =>
                {
                    ToCharge();
                };
            }
            else
            {
                chargeText.GetComponent<UILabel>().text = "领取";
                UIEventListener.Get(chargeButton).onClick = (go) =>
                {
                    GetChargeReward();
                };
            }
        }
    }

    void CaseSign()
    {
        // Builds one grid row per day of the current month. infos must have at least that many
        // entries.
        GameObject scroll = GenericHelper.FindChildByName(this.gameObject, "ScrollSgin");
        GameObject grid = GenericHelper.FindChildByName(scroll, "Grid");
        GameObject item = GenericHelper.FindChildByName(grid, "Item");

        scroll.SetActive(true);
        signButton.SetActive(true);
        signRepairButton.SetActive(true);
        grid.SetActive(true);
        dragObj.GetComponent<UIDragScrollView>().scrollView = scroll.GetComponent<UIScrollView>();
        ListClear();
        int days = Utility.GetDaysOfNowMonth();
        // Recounts the claimed days from scratch for each redraw.
        GameRuntimeData.sginRewards = 0;
        for (int i = 0; i < days; i++)
        {
            //签到次数
            if (infos[i].isReward)
            {
                GameRuntimeData.sginRewards++;
            }

            GameObject go = NGUITools.AddChild(grid, item);
            go.SetActive(true);
            listObjs.Add(go);
        }
        // The time label is reused to show the month's sign-in count. For example, 5 claimed days
        // shows 5.
        activityTimeLabel.GetComponent<UILabel>().text = string.Format("本月签到 : {0}次", GameRuntimeData.sginRewards);
        grid.GetComponent<UIGrid>().repositionNow = true;

        // Must run after the rows exist, because it initialises each row from infos.
        SetSignInfoReward();
    }

    //设置领取标记
    void SetSignInfoReward()
    {
        // Marks the first sginRewards entries as claimed and the rest as not claimed. For example,
        // 3 claimed entries scattered through the month become days 1 to 3. The claimed days
        // therefore always form a leading run.
        for (int i = 0; i < infos.Count; i++)
        {
            if (i < GameRuntimeData.sginRewards)
            {
                infos[i].isReward = true;
            }
            else
            {
                infos[i].isReward = false;
            }
        }
        // listObjs holds one row per day, so infos is indexed only up to the month length.
        for (int i = 0; i < listObjs.Count; i++)
        {
            listObjs[i].GetComponent<UIItemActivity>().Init(infos[i]);
        }
    }

	//体力状态
    void CasePower()
    {
        GameObject reward = GenericHelper.FindChildByName(this.gameObject, "PhysicalPowerReward");
        UILabel label = GenericHelper.FindChildWidgetByName<UILabel>(reward, "Label");
        GameObject powerText = GenericHelper.FindChildByName(powerButton, "Label");

        powerButton.SetActive(true);
        reward.SetActive(true);
        powerText.SetActive(true);
        // Only the first reward icon is used.
        reward.GetComponent<UISprite>().spriteName = infos[0].GetIcon1();

        // With several reward pairs, the label ends up showing the last one enumerated.
        foreach (KeyValuePair<int, int> kvp in infos[0].GetReward())
        {
            label.text = "x" + kvp.Value;
        }

        // getPowerTimes counts claims still left. In the first window a value under 2 means
        // today's first claim is already used, and in the second window a value under 1 means both
        // are used. The handler is cleared first, so only a branch that allows a claim has one.
        UIEventListener.Get(powerButton).onClick = null;
        // The first window returns early, so the second-window check runs only outside the first
        // window.
        if (Utility.IsRewardPowerTime1())
        {
            if (GameDataMng.UserInfo.activityRecordInfo.getPowerTimes < 2)
            {
                powerText.GetComponent<UILabel>().text = "已领取";
                UIEventListener.Get(powerButton).onClick = null;
            }
            else
            {
                // 15 is the energy cap used here. At or above it no claim handler is attached.
                if (EnergyHelper.Energy >= 15)
                {
                    powerText.GetComponent<UILabel>().text = "体力已满";
                    return;
                }
                // Uses Unity's object-to-bool check, which is false for a destroyed or missing
                // button.
                if (powerButton)
                {
                    UIEventListener.Get(powerButton).onClick = (go) =>
                    {
                        GetPower();
                    };
                }
            }
            return;
        }
        // The else branch runs only when neither claim window is open.
        if (Utility.IsRewardPowerTime2())
        {
            if (GameDataMng.UserInfo.activityRecordInfo.getPowerTimes < 1)
            {
                powerText.GetComponent<UILabel>().text = "已领取";
                UIEventListener.Get(powerButton).onClick = null;
            }
            else
            {
                if (EnergyHelper.Energy >= 15)
                {
                    powerText.GetComponent<UILabel>().text = "体力已满";
                    return;
                }
                if (powerButton)
                {
                    UIEventListener.Get(powerButton).onClick = (go) =>
                    {
                        GetPower();
                    };
                }
            }
        }
        else
        {
            powerText.GetComponent<UILabel>().text = "未到体力领取时间";
        }
    }

    /// <summary>
    /// Switches to charge state 2, the same target UIAwesome labels as the diamond screen.
    /// </summary>
    public void ToCharge()
    {
        UIStateManager.share.ShowCommon(true);
        UIStateManager.share.ToStateCharge(2);
    }

    public void GetChargeReward()
    {
        // Routes rewards by key range. Keys under 100 are plain items, and diamonds are also
        // logged as a reward. Keys 100 to 999 are buying items with 100 subtracted, so 107 gives
        // buying item 7. Keys of 1000 or more are ignored.
        foreach (KeyValuePair<int, int> kvp in infos[0].GetReward())
        {
            if (kvp.Key < 100)
            {
                UserInfoUtil.AddItem(kvp.Key, kvp.Value);
                if (kvp.Key == (int)ItemTypeEnum.ITEMSTYPE_DIAMOND)
                {
                    TalkingDataHelper.OnReward(kvp.Value, "活动奖励");
                }
            }
            else if (100 <= kvp.Key && kvp.Key < 1000)
            {
                int id = kvp.Key - 100;
                UserInfoUtil.AddBuyingItem(id, kvp.Value);
            }
        }
        //标记为已领取
        infos[0].isReward = true;
        // Redraws with isReward now true, so the button shows as claimed and is disabled.
        Init(infos);
        UIStateManager.share.ShowCommon(true);
        ShowContent();
        UserInfoUtil.Save();
    }

    /// <summary>
    /// Grants the value of the last reward pair enumerated. Decrementing getPowerTimes is what
    /// CasePower checks against its window thresholds.
    /// </summary>
    public void GetPower()
    {
        int reward = 0;
        foreach (KeyValuePair<int, int> kvp in infos[0].GetReward())
        {
            reward = kvp.Value;
        }
        EnergyHelper.AddEnergyInActivity(reward);
        GameDataMng.UserInfo.activityRecordInfo.getPowerTimes -= 1;
        //标记为已领取
        infos[0].isReward = true;
        Init(infos);
        ShowContent();
        UserInfoUtil.Save();
    }

    /// <summary>
    /// Destroys the rows created by the last layout, then empties the list so indices line up with
    /// the new rows.
    /// </summary>
    void ListClear()
    {
        for (int i = 0; i < listObjs.Count; i++)
        {
            Destroy(listObjs[i]);
        }
        listObjs.Clear();
    }

    /// <summary>
    /// Loads the popup prefab under the UI root and passes it infos[0] to show what was just
    /// granted.
    /// </summary>
    void ShowContent()
    {
        var obj = Resources.Load("UI/Prefab/UIprefab/Panel - GetShowContent") as GameObject;
        GameObject go = NGUITools.AddChild(SceneState.mUIRoot, obj);
        go.AddComponent<ShowActivityInfo>().Init(infos[0]);
    }

}
