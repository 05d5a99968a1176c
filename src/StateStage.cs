/*
 * Drives the finite-stage selection screen: three maps of ten stages each, with only the map held
 * in stageMapFinite shown at a time. Start reads the saved map, builds it through Init and
 * InitStage, sets the left and right map arrows, and scrolls the grid toward the player's
 * progress. InitStage calls SetEveryStage for each of the ten slots, which styles stars and lock
 * state and records each slot group in mapGroup. OnButtonStage turns a clicked slot's position in
 * mapGroup back into a stage ID. For a playable stage it opens a mission dialog whose confirmation
 * spends energy, saves, and loads the battle scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Values start at 1, so (int)map * 10 is the highest stage ID the map covers; for example, Map2
/// covers stages 11 to 20.
/// </summary>
public enum StageMapFinite
{
    Map1 = 1,
    Map2,
    Map3,
}

public class StateStage : SceneState
{
    /// <summary>
    /// Slot groups of the shown map, in slot order; OnButtonStage rebuilds the stage ID from an
    /// entry's index, so InitStage clears this list before refilling it.
    /// </summary>
    private List<GameObject> mapGroup = new List<GameObject>();

    private GameObject map1, map2, map3;

    private GameObject buttonExit;

    /// <summary>
    /// Overwritten by each SetEveryStage call, so after InitStage it holds the last slot's stage
    /// info.
    /// </summary>
    private StageMissionInfo playStageInfo;

    private GameObject stageEffect;

    /// <summary>
    /// The map on screen; it decides which map object is active and the stage ID offset.
    /// </summary>
    private StageMapFinite stageMapFinite = StageMapFinite.Map1;

    private GameObject buttonLastLevel, buttonNextLevel;

    void Start()
    {
        gameObject.SetActive(true);

        GameObject anchorScale = gameObject.FindChildByName("AnchorScale");
        anchorScale.IpadScale();

        // Set here and cleared in OnDisable, so it is true only while this screen is enabled.
        GameRuntimeData.showEnergyFinite = true;

        UIStateManager.share.ShowCommon(true);

        UIStateManager.share.SetMusicAndVoice();

        buttonLastLevel = gameObject.FindChildByName("ButtonLeft");
        buttonNextLevel = gameObject.FindChildByName("ButtonRight");
        UIEventListener.Get(buttonLastLevel).onClick = (ps) =>
         {
             ChangeToLastLevel();
         };
        UIEventListener.Get(buttonNextLevel).onClick = (ps) =>
         {
             ChangeToNextLevel();
         };

        // The saved map must be read before Init, because Init calls InitStage, which builds from
        // stageMapFinite; InitStage builds only for values 1 to 3.
        stageMapFinite = (StageMapFinite)GameDataMng.UserInfo.stageMapFinite;

        Init();

        int count = GameDataMng.GameInfo.StageFiniteConfigs.Count;

        // Finds the progress position: current becomes the zero-based index of the first stage
        // whose locked is 0, or count - 1 when the last stage still has locked 1. Example: stages
        // 1 to 12 have locked 1 and stage 13 has locked 0, so current = 12. With no configs,
        // current stays 1.
        int num = 0;
        int current = 1;
        for (int i = 0; i < count; i++)
        {
            StageMissionInfo stageMissionInfo = UserInfoUtil.GetStageMissionInfo(i + 1);

            if (i == count - 1 && stageMissionInfo.locked == 1)
            {
                current = i;
                break;
            }

            if (stageMissionInfo.locked == 0)
            {
                current = i;
                break;
            }

            // Stars of the stages passed over are summed into num.
            num += stageMissionInfo.star;
        }

        // Runs after the map is read, so the arrow visibility matches it.
        InitButtonLeftRight();

        #region 跳转关卡

        // Reduces the index to a slot within a map: 12 becomes 2, and 20 becomes 0.
        current %= 10;

        // Scrolls using the map on screen, which comes from saved data rather than from the
        // progress index.
        if (stageMapFinite == StageMapFinite.Map1)
        {
            SetGridPosition(map1, current);
        }
        else if (stageMapFinite == StageMapFinite.Map2)
        {
            SetGridPosition(map2, current);
        }
        else
        {
            SetGridPosition(map3, current);
        }

        #endregion
    }

    /// <summary>
    /// UIGrid自动到达进度位置
    /// </summary>
    private void SetGridPosition(GameObject go, int maxStage)
    {
        // The shared UIGrid is moved down by deltaY in local space.
        GameObject grid = this.gameObject.FindChildByName("UIGrid");
        UITexture spriteMapbg = go.FindChildWidgetByName<UITexture>("SpriteMapbg1");

        float deltaY = 0;
        #region 判断已开关卡位置

        // Slots 1 to 4 need no scroll: deltaY is 0, so the position is unchanged.
        if (maxStage >= 1 && maxStage <= 4)
        {
            grid.transform.localPosition -= new Vector3(0, deltaY, 0);
        }
        else if (maxStage >= 5 || maxStage == 0)
        {
            // Slots 5 to 9, and 0 (from indexes such as 10 or 20), shift the grid by the height of
            // its parent UIPanel's view.
            GameObject parent = grid.transform.parent.gameObject;
            deltaY += parent.GetComponent<UIPanel>().GetViewSize().y;
            grid.transform.localPosition -= new Vector3(0, deltaY, 0);
        }
        else
        {
            // Only a negative maxStage reaches this branch; it shifts by the two background
            // textures' heights when both are found, and by 0 otherwise.
            UITexture spriteMapbg2 = go.FindChildWidgetByName<UITexture>("SpriteMapbg2");

            if (spriteMapbg2 && spriteMapbg)
            {
                deltaY += spriteMapbg.height;
                deltaY += spriteMapbg2.height;
            }

            grid.transform.localPosition -= new Vector3(0, deltaY, 0);
        }

        #endregion
    }

    private void InitButtonLeftRight()
    {
        // Hides the next arrow only when the stage count exactly equals the current map's upper
        // bound, for example 20 stages on Map2; the previous arrow is hidden on Map1.
        int stageCount = GameDataMng.GameInfo.StageFiniteConfigs.Count;

        if (stageCount == (int)stageMapFinite * 10)
        {
            buttonNextLevel.SetActive(false);
        }
        if (stageMapFinite == StageMapFinite.Map1)
        {
            buttonLastLevel.SetActive(false);
        }
    }

    private void ChangeToNextLevel()
    {
        int maxFinitStage = GameDataMng.GameInfo.StageFiniteConfigs.Count;
        // Moves forward while stages exist past this map, up to the last map.
        if (maxFinitStage > (int)stageMapFinite * 10
            && stageMapFinite < StageMapFinite.Map3)
        {
            stageMapFinite++;
        }
        else//当前图已是最大图，不能进入下一张图
        {
            return;
        }

        // After moving, hides the next arrow when the new map ends exactly at the last stage.
        // Example: with 25 stages, Map2 moves to Map3; 25 is not 30, so the arrow stays.
        if (maxFinitStage == (int)stageMapFinite * 10)//到达最大图
        {
            buttonNextLevel.SetActive(false);
        }
        // Any successful move leaves a map behind, so the previous arrow is shown; InitStage then
        // rebuilds the slots for the new map.
        buttonLastLevel.SetActive(true);

        InitStage();
    }

    private void ChangeToLastLevel()
    {
        if (stageMapFinite == StageMapFinite.Map1)
        {
            return;
        }
        else
        {
            // Steps back one map; reaching Map1 hides the previous arrow, and the next arrow is
            // shown because a later map now exists.
            stageMapFinite--;
            if (stageMapFinite == StageMapFinite.Map1)
            {
                buttonLastLevel.SetActive(false);
            }
            buttonNextLevel.SetActive(true);
            InitStage();
        }
    }

    private void SetStageRewardInfo()
    {
        Dictionary<int, StageCompleteInfo> rewardInfo = GameDataMng.UserInfo.stageCompleteInfo;

        List<int> lists = new List<int>();

        foreach (KeyValuePair<int, StageCompleteInfo> pair in rewardInfo)
        {
            lists.Add(pair.Key);
        }
    }

    /// <summary>
    /// 绘制不同星级情况下的宝箱掉落奖励
    /// </summary>
    /// <param name="rewardID">stageCompleteInfo中Key值</param>
    private void DrawStageReward(int rewardID)
    {
        StageCompleteInfo stageCompleteInfo;
        // A missing key leaves stageCompleteInfo null, and the method then does nothing.
        GameDataMng.UserInfo.stageCompleteInfo.TryGetValue(rewardID, out stageCompleteInfo);

        if (stageCompleteInfo != null)
        {
            // Marks the entry complete and publishes it through GameRuntimeData before the reward
            // is granted.
            stageCompleteInfo.Complete(true);

            int rewardId = stageCompleteInfo.GetRewardID();
            GameRuntimeData.stageCompleteInfo = stageCompleteInfo;

            // The reward ID's range picks the kind: below 1000 is an item, 1000 to 1999 a
            // character, 3000 to 3999 a skate, and anything else (2000 to 2999, or 4000 and up) a
            // weapon.
            if (rewardId < 1000)
            {
                #region 道具

                if (rewardId == (int)ItemTypeEnum.ITEMSTYPE_DIAMOND)
                {
                    // Diamond rewards are also reported with their amount to TalkingDataHelper.
                    TalkingDataHelper.OnReward(stageCompleteInfo.GetRewardAmount(), "通关界面宝箱奖励");
                }
                UserInfoUtil.AddItem(rewardId, stageCompleteInfo.GetRewardAmount());

                #endregion
            }
            //角色
            else if (rewardId >= 1000
                && rewardId < 2000)
            {
                #region 角色

                // Example: 1002 gives character 2, whose costume key is (2 + 1) * 1000 = 3000.
                int id = rewardId % 1000;
                var role = UserInfoUtil.GetOneRoleInfo(id);
                UserInfoUtil.AddCharacter(role);
                role.AddOneLevel();
                GameDataMng.UserInfo.costumeList[(id + 1) * 1000] = true;

                #endregion
            }
            //滑板
            else if (rewardId >= 3000
                && rewardId < 4000)
            {
                #region 滑板

                // The remainder indexes SkateInfos directly; for example, 3004 unlocks entry 4 at
                // level 1.
                int id = rewardId % 3000;
                GameDataMng.UserInfo.SkateInfos[id].isUnlock = true;
                GameDataMng.UserInfo.SkateInfos[id].level = 1;

                #endregion
            }
            else//武器装备
            {
                #region 武器装备

                // Example: 2005 and 4005 both create weapon 5.
                int weaponId = rewardId % 1000;
                UserInfoUtil.AddWeapon(WeaponInfo.Create(weaponId));

                #endregion
            }

            // The draw-star state opens only from the save callback.
            UserInfoUtil.Save(() =>
                {
                    UIStateManager.share.ToStateDrawStar();
                });
        }
    }

    private void Init()
    {
        buttonExit = gameObject.FindChildByName("ButtonReturn");
        // += adds to any handler already on the button rather than replacing it.
        UIEventListener.Get(buttonExit).onClick +=
            delegate(GameObject go)
            {
                ButtonExitTo();
            };
        // Registers the exit button as the target of the first-return-to-menu guide step.
        PlayerGuideMain.share.InitData(buttonExit.transform, new Transform[] { buttonExit.transform }, GuideManager.GuideType.FirstReturnMainMenu);

        map1 = gameObject.FindChildByName("Map1");
        map2 = gameObject.FindChildByName("Map2");
        map3 = gameObject.FindChildByName("Map3");

        // The map objects must be found before InitStage, which toggles and fills them.
        InitStage();
    }

    /// <summary>
    /// 按键退回主页
    /// </summary>
    private void ButtonExitTo()
    {
        // Goes back when the previous state's name contains Shop, HomePage, CharacterUp or Skate;
        // from anywhere else it goes to the home page.
        var lastState = UIStateManager.share.mStateLast.name;

        if (lastState.Contains("Shop") || lastState.Contains("HomePage")
            || lastState.Contains("CharacterUp") || lastState.Contains("Skate"))
        {
            UIStateManager.share.ToStateLast();
        }
        else
        {
            UIStateManager.share.ToStateHomePage();
        }
    }

    /// <summary>
    /// 初始化关卡地图
    /// </summary>
    private void InitStage()
    {
        // Cleared first because SetEveryStage appends, and OnButtonStage relies on indexes 0 to 9.
        mapGroup.Clear();

        // Example for Map2: offset is 20 and offsetNumber is 10, which SetEveryStage receives as
        // its stageNumberMax and offset.
        int offset = (int)stageMapFinite * 10;//10为每个map有10关
        int offsetNumber = offset - 10;
        // Only the selected map is active; a value outside Map1 to Map3 builds nothing.
        if (stageMapFinite == StageMapFinite.Map1)
        {
            map2.SetActive(false);
            map3.SetActive(false);
            map1.SetActive(true);

            for (int i = 0; i < 10; i++)
            {
                SetEveryStage(i, offset, offsetNumber, map1);
            }
        }
        else if (stageMapFinite == StageMapFinite.Map2)
        {
            map1.SetActive(false);
            map3.SetActive(false);
            map2.SetActive(true);

            for (int i = 0; i < 10; i++)
            {
                SetEveryStage(i, offset, offsetNumber, map2);
            }
        }
        else if (stageMapFinite == StageMapFinite.Map3)
        {
            map2.SetActive(false);
            map1.SetActive(false);
            map3.SetActive(true);
            for (int i = 0; i < 10; i++)
            {
                SetEveryStage(i, offset, offsetNumber, map3);
            }
        }
    }

    private void SetPointPath(List<GameObject> mapList)
    {
        // Hides the flag child of every group in the list.
        foreach (GameObject go in mapList)
        {
            GameObject flag = go.FindChildByName("flag");
            flag.SetActive(false);
        }
    }

    /// <summary>
    /// 设置每一关
    /// </summary>
    private void SetEveryStage(int i, int stageNumberMax, int offset, GameObject go)
    {
        GameObject itemGroup;

        // Slot children are named by slot index, from Group0 (with Reward0 inside) through Group9.
        itemGroup = go.FindChildByName("Group" + i);
        GameObject rewardItem = itemGroup.FindChildByName("Reward" + i);
        // Turns the slot into a zero-based stage index: Map2 slot 3 gives 10 + 3 = 13, which is
        // read as stage ID 14.
        i = (stageNumberMax - 10) + i;
        playStageInfo = UserInfoUtil.GetStageMissionInfo(i + 1);

        GameObject threeStar = rewardItem.FindChildByName("ThreeStar");
        threeStar.SetActive(true);
        GameObject star1 = threeStar.FindChildByName("star1");
        GameObject star2 = threeStar.FindChildByName("star2");
        GameObject star3 = threeStar.FindChildByName("star3");
        GameObject un = itemGroup.FindChildByName("unopened");
        //星级
        if (playStageInfo.star == 0)
        {
            // Fills star sprites left to right for 0 to 3 stars; any other star value leaves the
            // sprites as they were.
            star1.GetComponent<UISprite>().spriteName = "StageFiniteStarbg";
            star2.GetComponent<UISprite>().spriteName = "StageFiniteStarbg";
            star3.GetComponent<UISprite>().spriteName = "StageFiniteStarbg";
        }
        else if (playStageInfo.star == 1)
        {
            star1.GetComponent<UISprite>().spriteName = "StageFiniteStar";
            star2.GetComponent<UISprite>().spriteName = "StageFiniteStarbg";
            star3.GetComponent<UISprite>().spriteName = "StageFiniteStarbg";
        }
        else if (playStageInfo.star == 2)
        {
            star1.GetComponent<UISprite>().spriteName = "StageFiniteStar";
            star2.GetComponent<UISprite>().spriteName = "StageFiniteStar";
            star3.GetComponent<UISprite>().spriteName = "StageFiniteStarbg";
        }
        else if (playStageInfo.star == 3)
        {
            star1.GetComponent<UISprite>().spriteName = "StageFiniteStar";
            star2.GetComponent<UISprite>().spriteName = "StageFiniteStar";
            star3.GetComponent<UISprite>().spriteName = "StageFiniteStar";
        }
        // locked 1, the state OnButtonStage treats as playable, hides the unopened marker and
        // Num1; any other value shows Spritelock and hides Num. The null checks let a group lack
        // unopened or Spritelock.
        if (playStageInfo.locked == 1)
        {
            if (un != null)
            {
                un.SetActive(false);
            }

            GameObject num = itemGroup.FindChildByName("Num1");
            num.SetActive(false);
        }
        else
        {
            GameObject lock_b = itemGroup.FindChildByName("Spritelock");
            if (lock_b)
            {
                lock_b.SetActive(true);
            }

            GameObject num = itemGroup.FindChildByName("Num");

            num.SetActive(false);
        }

        i = i - offset;

        // Added in slot order, so a group's index in mapGroup is its slot number.
        mapGroup.Add(itemGroup);
        // Assigning with = replaces the earlier handler, so rebuilding the map does not stack
        // clicks.
        UIEventListener.Get(rewardItem).onClick = OnButtonStage;

        // Stage 1's reward button becomes the target of the first-battle guide.
        if (playStageInfo.stageId == 1)
        {
            PlayerGuideMain.share.InitData(rewardItem.transform, new Transform[] { rewardItem.transform }, GuideManager.GuideType.FirstBattleChoose);
        }
    }

    public void OnButtonStage(GameObject go)
    {
        // The clicked reward's parent is its Group object; its index plus one is the stage number
        // within the map, and then the map offset is added. Example: the fifth slot on Map3 gives
        // 5 + 20 = 25.
        GameRuntimeData.stageIDFinite = mapGroup.FindIndex(item => go.transform.parent.gameObject == item) + 1;

        GameRuntimeData.stageIDFinite += ((int)stageMapFinite - 1) * 10;

        StageMissionInfo stageMissionInfo = UserInfoUtil.GetStageMissionInfo(GameRuntimeData.stageIDFinite);
        StageFiniteConfig stageFiniteConfig;
        GameDataMng.GameInfo.StageFiniteConfigs.TryGetValue(GameRuntimeData.stageIDFinite, out stageFiniteConfig);


        // Playable stages open the mission dialog, and StartFight runs only if the dialog reports
        // 1.
        if (stageMissionInfo.locked == 1)
        {
            UIStageMission.Create(gameObject, GameRuntimeData.stageIDFinite, (int n) =>
              {
                  if (n == 1)//use
                  {
                      StartFight(go);
                  }
              });
        }
        else
        {
            // Otherwise a single-button box shows the formatted message with the previous stage ID
            // (stageIDFinite - 1).
            string body = "通过第{0}关后才能解锁本关";
            string message;
            int num = GameRuntimeData.stageIDFinite - 1;
            message = String.Format(body, num.ToString());
            UIMessageBox.Create(SceneState.mUIRoot, new MessageBoxData() { body = message, Single = true }, null);
        }
    }

    private void OnStartFight()
    {
        // Counts a daily Finite mission, records finite mode in user data, then loads the battle
        // scene through the preloading screen.
        GameRuntimeData.SetDailyMission("Finite", 1);
        GameDataMng.UserInfo.StageMode = StageModeType.Finite;

        SceneManager.Share.GotoNextSceneViaPreLoading("ShootLevel_2_1");
    }

    private void StartFight(GameObject go)
    {
        // With energy left, one unit is spent and the clicked item's collider is disabled so it
        // cannot be clicked again; the scene changes only in the save callback.
        if (EnergyHelper.Energy > 0)
        {
            EnergyHelper.UseEnergy();
            go.GetComponent<BoxCollider>().enabled = false;

            UserInfoUtil.Save(() =>
               {

                   OnStartFight();
               });
        }
        else
        {
            // Without energy, only a message box appears and nothing is spent.
            UIMessageBox.Create(gameObject, new MessageBoxData() { body = "您的体力不足", Single = true }, null);
        }
    }

    private void OnDisable()
    {
        GameRuntimeData.showEnergyFinite = false;
    }
}
