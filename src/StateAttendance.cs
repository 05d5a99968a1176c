/*
 * Shows the sign-in card board and grants the daily sign-in reward. FillLoginReward lays out each
 * card as past, today or future, from SignInDays and whether today's reward was already taken. It
 * also records today's card and its check-mark node for later use. DelegateAction then shows
 * either the sign-in button or the full-view button. OnSignin grants today's item, resets daily
 * mission progress and treasure buying times, saves, and reloads the attendance state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StateAttendance : SceneState
{
    public  GameObject buttonSignin;
    GameObject mGameObject;
    GameObject btn_full;
    /// <summary>
    /// Set by SetSignIn to the card at position signDay + 1. It stays null if no card has that key.
    /// </summary>
    LoginInfo todayInfo;//今日信息(签到牌)
    GameObject getFlag;

    public void Start()
    {
        mGameObject = gameObject;

        FillLoginReward();
        btn_full = GenericHelper.FindChildByName(mGameObject, "ButtonAll", true);
        UIEventListener.Get(btn_full).onClick = delegate(GameObject go) { ToSceneNotice(); };

        //判断今日是否已签到
        bool statement = !GameDataMng.UserInfo.activityRecordInfo.isRewardToday;
        // statement is true while today's sign-in reward has not been taken.
        DelegateAction(statement);
    }

    private void DelegateAction(bool flag)
    {
        // Already signed today with a card found: show its check mark and the full-view button,
        // and hide sign-in. Otherwise, the sign-in button is shown.
        if ((todayInfo != null) && (!flag))
        {
            getFlag.SetActive(true);
            btn_full.SetActive(true);
            buttonSignin.SetActive(false);
        }
        else
        {

            btn_full.SetActive(false);
            buttonSignin.SetActive(true);
        }
        UIEventListener.Get(buttonSignin).onClick = OnSignin;
    }

    private void SetSignIn(bool tem, int signDay) //tem是否今日未签到标志
    {
        // When today is already taken, signDay is stepped back so the highlighted card is the one
        // just claimed. A value of 0 wraps to 6.
        if (!tem)
        {
            if (signDay == 0)
            {
                signDay = 6;
            }
            else
            {
                signDay -= 1;
            }
        }
        foreach (KeyValuePair<int, LoginInfo> card in GameDataMng.UserInfo.loginInfos)
        {
            int index = card.Key;
            GameObject day = GenericHelper.FindChildByName(mGameObject, "Day" + index, true);
            GameObject mask = GenericHelper.FindChildByName(day, "mask", true);
            GameObject image = GenericHelper.FindChildByName(day, "image", true);
            GameObject number = GenericHelper.FindChildByName(day, "number", true);
            GameObject flag = GenericHelper.FindChildByName(day, "flag", true);
            GameObject selected = GenericHelper.FindChildByName(day, "Select", true);
            GameObject effect = GenericHelper.FindChildByName(day, "effect", true);

            // Example: SignInDays 3, not yet signed, gives cards 1 to 3 masked and checked and
            // card 4 as today. Once signed, signDay becomes 2, and card 3 is today with its check
            // mark shown.
            if (index < signDay + 1) //补签的 明日补签，今日的物品会被遮盖，不会被选中  打勾，灰色图标
            {
                flag.SetActive(true);
                mask.SetActive(true);
                selected.SetActive(false);
                effect.SetActive(false);
            }
            else if (index == signDay + 1)//今日物品图标
            {
                todayInfo = card.Value;
                flag.SetActive(!tem);
                mask.SetActive(false);
                selected.SetActive(true);
                effect.SetActive(true);
                getFlag = flag;
            }
            else //明日起      彩色图标物品，没选中没遮盖
            {
                flag.SetActive(false);
                mask.SetActive(false);
                selected.SetActive(false);
                effect.SetActive(true);
            }

            //主体物品部分  可优化
            LoginRewordConfig lc;
            if (GameDataMng.GameInfo.LoginRewardConfig.TryGetValue(index, out lc))
            {
                if (lc != null)
                {
                    ItemConfig ic;
                    if (GameDataMng.GameInfo.ItemConfig.TryGetValue(lc.ItemID, out ic) && ic != null)
                    {
                        image.GetComponent<UISprite>().spriteName = ic.Image;
                    }
                    else
                    {
                        // An item ID with no config hides the image but still shows the count.
                        image.SetActive(false);
                    }
                    number.GetComponent<UILabel>().text = "x" + lc.Num.ToString();
                }
            }
        }
    }




    ///生成奖励列表
    ///根据玩家的计时值填充数据中的图片列表
    private void FillLoginReward()
    {
        int signDay = GameDataMng.UserInfo.SignInDays;
        bool flagTem = !GameDataMng.UserInfo.activityRecordInfo.isRewardToday;
        SetSignIn(flagTem,signDay);
    }


    public void OnSignin(GameObject go)
    {
        //领取签到奖励后充值获得签到牌、当前签到时间、刷新签到天数为当前日
        //获取周一至周日的牌
        //先检查数据库，读出上一次签到的天数
        //从UserInfo中读取【当前的签到天数】→连带着天数去取【这一天领取的奖励】
        //将奖励以传参方式给提示框
        //提取出物品类型和个数传给提示框，以及界面上图标
        //弹出提示框：包含图标和动画的显示面板
        //删除按钮
        //数据入库，刷新id，时间到【入库】
        buttonSignin.SetActive(false);

        LoginRewordConfig lc;
        // todayInfo.Day picks the reward config. Without a config nothing is granted, but the
        // button stays hidden and the daily reset below still runs.
        if (GameDataMng.GameInfo.LoginRewardConfig.TryGetValue(todayInfo.Day, out lc))
        {
            if (lc != null)
            {
                UserInfoUtil.SignIn(todayInfo.Day);                                                    //更新签到天数并入内存

                UserInfoUtil.AddItem(lc.ItemID, lc.Num);                                               //更新物品数量并入内存

                getFlag.SetActive(true);
                
                // ToSceneNotice is passed to the reward popup as its callback.
                RewardShow scr = RewardShow.Create(mUIRoot);
				scr.Init(ToSceneNotice);
				
                scr.AddItem(lc.ItemID, lc.Num);
                // Only diamond rewards are reported to analytics.
                if (lc.ItemID == (int)ItemTypeEnum.ITEMSTYPE_DIAMOND)
                    TalkingDataHelper.OnReward(lc.Num, "签到奖励");
                scr.ShowReward();

            }
        }

        //清空今天需要胜利的数量
        GameDataMng.UserInfo.missionList.Clear();
        //将当日所有的任务进度设置为0
        foreach (MissionInfo mission in GameRuntimeData.allMissions.Values)
        {
            mission.Completion  = 0;
        }
        GameDataMng.UserInfo.missionFinishNumber = 0;
        // Refilled from the buying times in treasure config 1001.
        GameDataMng.UserInfo.normalTreasureTimes = GameDataMng.GameInfo.treasureConfig[1001].buyingTimes;

        UserInfoUtil.Save();                                                                            //数据入库

        // Reloads this state so the board is laid out again from the saved data.
        UIStateManager.share.ToAttendance();//刷新签到面板
    }

    //外部可调用跳转方法
    public void ToSceneNotice()
    {
        UIStateManager.share.ToStateMainMenu();
    }
}
