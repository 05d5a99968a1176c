/*
 * Builds the preparation screen for a finite-mode stage. It labels the stage from
 * GameRuntimeData.stageIDFinite, lists one row per star tier with its condition and reward, and
 * wires the return and start buttons. Start sets GameRuntimeData.showEnergyFinite and OnDisable
 * clears it, so the flag is on only while this screen is enabled. Pressing start spends one energy
 * and saves, and only the save callback moves to the battle scene. With no energy, a message box
 * is shown instead. The start button is also handed to PlayerGuideMain for a guide step.
 */
using UnityEngine;
using System.Collections.Generic;

public class StagePrepare : SceneState
{
    /// <summary>
    /// Number of star-tier rows built by InitMissionList. Rows 0, 1 and 2 map to the one-, two- and
    /// three-star branches, and any row past 2 would fall into the three-star branch.
    /// </summary>
    int kLoopTimes = 3;
    // Use this for initialization
    void Start()
    {
        GameObject anchorscale = GenericHelper.FindChildByName(gameObject, "AnchorScale", true);
        GenericHelper.IpadScale(anchorscale, false);

        GameObject stage1 = GenericHelper.FindChildByName(gameObject, "Stage", true);
        stage1.GetComponent<UILabel>().text = string.Format("第{0}关", GameRuntimeData.stageIDFinite.ToString());

        GameObject ButtonReturnChallenge = GenericHelper.FindChildByName(gameObject, "ButtonReturn", true);
        UIEventListener.Get(ButtonReturnChallenge).onClick = ReturnToStage;

        GameRuntimeData.showEnergyFinite = true;

        UIStateManager.share.ShowCommon(true);

        InitMissionList();

        GameObject ButtonStartGame = GenericHelper.FindChildByName(gameObject, "IntoGame", true);
        UIEventListener.Get(ButtonStartGame).onClick += new UIEventListener.VoidDelegate(StartFight);

        PlayerGuideMain.share.InitData(ButtonStartGame.transform, new Transform[] { ButtonStartGame.transform }, GuideManager.GuideType.SecondBattleBuyItems);
    }

    /// <summary>
    /// 初始化关卡任务列表
    /// </summary>
    void InitMissionList()
    {
        GameObject grid = GenericHelper.FindChildByName(gameObject, "UIGrid", true);
        GameObject template = GenericHelper.FindChildByName(grid, "Template_Item", true);

        // Each pass clones the hidden template under the grid and fills it for star tier i + 1.
        for (int i = 0; i < kLoopTimes; i++)
        {
            GameObject row = NGUITools.AddChild(grid, template);
            row.SetActive(true);

            //条约描述
            UILabel Condition = GenericHelper.FindChildWidgetByName<UILabel>(row, "Condition", true);
            //条约对应的差距的图片
            UISprite SpriteName = GenericHelper.FindChildWidgetByName<UISprite>(row, "SpriteName", true);
            //条约对应的奖励的描述
            UILabel RewardContent = GenericHelper.FindChildWidgetByName<UILabel>(row, "RewardContent", true);
            //条约对应的奖励的完成状态
            GameObject Spriteencouragement = GenericHelper.FindChildByName(row, "Spriteencouragement", true);
            UISprite spriteencouragement = Spriteencouragement.GetComponent<UISprite>();

            ///设置主体
            StageFiniteMissionConfig info = UserInfoUtil.GetStageFiniteMissionConfig(GameRuntimeData.stageIDFinite);
            // info is the same stage config on every pass, so all rows share one sprite and one
            // description template. Only the star threshold and the reward differ between rows.
            SpriteName.spriteName = info.spriteName;

            string howMuchStarNeedsReach;
            int rewardId = 0;
            int rewardNumber = 0;
            // Reward maps go from item ID to count. The foreach loops below keep only the last
            // pair enumerated, and if a map is empty, rewardId and rewardNumber stay 0.
            Dictionary<int, int> starReward = new Dictionary<int, int>();

            //修改主题，主题描述，奖励主题，和奖励数字
            GameObject conditionImage = GenericHelper.FindChildByName(row, "Condition1", true);
            UILabel imageLabel = conditionImage.GetComponent<UILabel>();
            //一星的描述填充
            if (i == 0)
            {
                howMuchStarNeedsReach = info.starOne.ToString();
                starReward = GameDataMng.GameInfo.StageFiniteConfigs[GameRuntimeData.stageIDFinite].starOneReward;
                foreach (KeyValuePair<int, int> reward in starReward)
                {
                    rewardId = reward.Key;
                    rewardNumber = reward.Value;
                }
                //修改星星主题
                imageLabel.text = "一星条件";
                // The number of star sprites switched on equals the tier: one here, and two and
                // three in the branches below.
                GameObject star1 = GenericHelper.FindChildByName(conditionImage, "SpriteStar1", true);
                star1.SetActive(true);
            }
            //二星的描述填充
            else if (i == 1)
            {
                howMuchStarNeedsReach = info.starTwo.ToString();
                starReward = GameDataMng.GameInfo.StageFiniteConfigs[GameRuntimeData.stageIDFinite].starTwoReward;
                foreach (KeyValuePair<int, int> reward in starReward)
                {
                    rewardId = reward.Key;
                    rewardNumber = reward.Value;
                }
                //修改星星主题
                imageLabel.text = "二星条件";
                GameObject star1 = GenericHelper.FindChildByName(conditionImage, "SpriteStar1", true);
                star1.SetActive(true);
                GameObject star2 = GenericHelper.FindChildByName(conditionImage, "SpriteStar2", true);
                star2.SetActive(true);
            }
            //三星的描述填充
            else
            {
                howMuchStarNeedsReach = info.starThree.ToString();
                starReward = GameDataMng.GameInfo.StageFiniteConfigs[GameRuntimeData.stageIDFinite].starThreeReward;
                foreach (KeyValuePair<int, int> reward in starReward)
                {
                    rewardId = reward.Key;
                    rewardNumber = reward.Value;
                }
                //修改星星主题
                imageLabel.text = "三星条件";
                GameObject star1 = GenericHelper.FindChildByName(conditionImage, "SpriteStar1", true);
                star1.SetActive(true);
                GameObject star2 = GenericHelper.FindChildByName(conditionImage, "SpriteStar2", true);
                star2.SetActive(true);
                GameObject star3 = GenericHelper.FindChildByName(conditionImage, "SpriteStar3", true);
                star3.SetActive(true);
            }
            spriteencouragement.spriteName = GameDataMng.GameInfo.ItemConfig[rewardId].ImageWithFrame;
            
            // Every capital X in the description is replaced by the tier's threshold. For example,
            // "Kill X enemies" with starTwo 30 becomes "Kill 30 enemies".
            Condition.text = info.description.Replace("X", howMuchStarNeedsReach);
            string name = GameDataMng.GameInfo.ItemConfig[rewardId].Name;
            // Shown as the item name, a literal X, then the count. For example, an item named Coin
            // with count 50 gives CoinX50.
            RewardContent.text = string.Format("{0}X{1}", name, rewardNumber);
        }
        // Asks UIGrid to lay out the newly added rows on its next update.
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    private void SetRewardContent(Dictionary<int, int> dic, int id, int number)
    {
        foreach (KeyValuePair<int, int> reward in dic)
        {
            id = reward.Key;
            number = reward.Value;
        }
    }

    private void ReturnToStage(GameObject go)
    {
        UIStateManager.share.ToStateChallenge();
    }

    void StartFight(GameObject go)
    {
        // The start button's collider is turned off first so repeated taps cannot spend energy
        // twice; the low-energy path turns it back on.
        go.GetComponent<BoxCollider>().enabled = false;
        // The guide is marked finished on any tap of start. It is written to storage by the Save
        // below only when energy is available.
        if (GameDataMng.UserInfo.finishGuide == false)
        { 
            GameDataMng.UserInfo.finishGuide = true;
        }
        if (EnergyHelper.Energy > 0)
        {
            EnergyHelper.UseEnergy();
            // The scene change waits for the save callback, so the spent energy is stored before
            // the battle starts.
            UserInfoUtil.Save(delegate() { IntoGame(); });
        }
        else 
        {            
            MessageBoxData data = new MessageBoxData();
            data.body = "您的体力不足";
            data.Single = true;

            UIMessageBox.Create(this.gameObject, data);
            // Re-enabled so the player can tap start again after the message box.
            go.GetComponent<BoxCollider>().enabled = true;
        }
    }

    void IntoGame()
    {
        
        // Counts one play toward the daily missions keyed "Finite" before the mode is switched and
        // the battle scene is loaded.
        GameRuntimeData.SetDailyMission("Finite", 1);
        GameDataMng.UserInfo.StageMode = StageModeType.Finite;

        SceneManager.Share.GotoNextSceneViaPreLoading("ShootLevel_2_1");
    }

    void OnDisable()
    {
        GameRuntimeData.showEnergyFinite = false;
    }
}
