/*
 * End-of-run results screen. Start plays the game-over sound, sends analytics and wires the
 * buttons. It then fills the score board, which also writes best mileage, rank score and gold into
 * the user data and saves it. The player gets one reward: flip one of three gift cards for free,
 * or pay 10 diamonds to reveal and keep all three. After that, m_rewarded blocks further claims
 * and turns the get-all button into restart. Restart spends one energy and loads the level scene,
 * while the other buttons load MainMenu with GameRuntimeData.chooseModel set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 结算界面逻辑
/// </summary>
public class StateFinal : SceneState
{
    AudioSource _gameOverAudio;

    GameObject allInfos;

    GameObject buttonRestart;
    GameObject buttonReturnMain;
    GameObject buttonRoleUpgrade;
    GameObject buttonWeaponUpgrade;
    GameObject buttonSkateUpgrade;
    UILabel labelScore;
    UILabel labelTotalGold;
    UILabel labelMileage;
    UILabel labelEnemy;
    UILabel labelBarrier;
    UILabel labelGold;
    UILabel labelMoney;
    UILabel labelTreasure;
    GameObject buttonGetAll;

    /// <summary>
    /// Entries under AllInfos and the scroll state that RollInfoList and NextRoll use to run them
    /// across the screen one after another.
    /// </summary>
    List<Transform> list = new List<Transform>();
    Vector3 startPos;
    Vector3 runPos;
    int index;

    /// <summary>
    /// The three gift groups GiftGroup1 to GiftGroup3, filled in that order by InitButtons and
    /// walked by both reward paths.
    /// </summary>
    List<GameObject> cards = new List<GameObject>();
    /// <summary>
    /// Set once any reward is granted; afterwards card clicks do nothing and the get-all button
    /// restarts instead.
    /// </summary>
    private bool m_rewarded;

    void Start()
    {
        GameObject scaleObj = GenericHelper.FindChildByName(this.gameObject, "AnchorScale");
        GenericHelper.IpadScale(scaleObj, false);

        // The sound only plays if this object has an AudioSource, and it plays at the user's saved
        // volume.
        _gameOverAudio = gameObject.GetComponent<AudioSource>();
        if (_gameOverAudio != null)
        {
            _gameOverAudio.volume = GameDataMng.UserSetting.AudioVolume;
            _gameOverAudio.Play();
        }

        // Mileage is truncated to whole units for the daily mission and for every record below.
        GameRuntimeData.SetDailyMission("MilageInInfinite", (int)GameScore.Mileage);
        SetGameEndedTalkingData();


        //更新关卡数据
        SetLevelTalkingData();

        ShootManager.instance.SetMusicAndVoice(ShootManager.instance.failureMusic);

        this.InitButtons();
        this.InitBillboard();
    }

    void SetGameEndedTalkingData()
    {
        Dictionary<string, object> aDictionary = new Dictionary<string, object>();
        int mileage = (int)GameScore.Mileage;
        int score = GameScore.totalScore;
        // Revives used is the maximum minus the revives left; for example, a maximum of 3 with 1
        // left is sent as "2次".
        int time = BattleInfo.MaxReviveTime - GameDataMng.BattleInfo.ReviveTime;
        aDictionary.Add("GameMileage", mileage.ToString());
        aDictionary.Add("GameScore", score.ToString());
        aDictionary.Add("ReviveTimes", string.Concat(time.ToString() , "次"));

        TalkingDataHelper.OnEvent("GameEnded", aDictionary);
    }

    void SetLevelTalkingData()
    {
        int mileage = (int)GameScore.Mileage;
        string ID = TalkingDataHelper.GetDeviceId();

        //置设备账户名称

        
        TDGAAccount account = TalkingDataHelper.SetAccount(ID);

        if (account != null)
        {
            // Level is only computed and stored when an account is returned. Each band includes
            // its upper bound, so 1500 gives level 1, 1501 gives level 2 and 4500 gives level 3.
            int level = 1;

            //米路程在0~1500米时为1级，>1500米~3000米等级为2，>3000米~6000米等级为3，>6000米~9000米等级为4，>9000米~12000米为5，其余为6
            if (mileage <= 1500)
            {
                level = 1;
                account.SetGameServer("已跑1500米之内");
            }
            else if (mileage > 1500 && mileage <= 3000)
            {
                level = 2;
                account.SetGameServer("已跑3000米之内");
            }
            else if (mileage > 3000 && mileage <= 6000)
            {
                level = 3;
                account.SetGameServer("已跑6000米之内");
            }
            else if (mileage > 6000 && mileage <= 9000)
            {
                level = 4;
                account.SetGameServer("已跑9000米之内");
            }
            else if (mileage > 9000 && mileage <= 12000)
            {
                level = 5;
                account.SetGameServer("已跑12000米之内");
            }
            else
            {
                level = 6;
                account.SetGameServer("已跑超过12000米");
            }

            account.SetLevel(level);

            UserInfo info = GameDataMng.UserInfo;
            info.Level = level;
        }
    }

    void InitBillboard()
    {
        labelScore = GenericHelper.FindChildWidgetByName<UILabel>(this.gameObject, "LabelScore");
        labelMileage=GenericHelper.FindChildWidgetByName<UILabel>(this.gameObject, "Label - Mileage");
        GameObject diamondObj = GenericHelper.FindChildByName(this.gameObject, "AchieveDiamond");
        // Both labels are named LabelNumber, so each lookup is scoped to a different parent to get
        // the right one.
        labelGold = GenericHelper.FindChildWidgetByName<UILabel>(diamondObj, "LabelNumber");
        GameObject moneyObj = GenericHelper.FindChildByName(this.gameObject, "DiamondBox");
        labelMoney = GenericHelper.FindChildWidgetByName<UILabel>(moneyObj, "LabelNumber");
        labelScore.text = GameScore.Score.ToString("D");
        labelMileage.text = GameScore.Mileage.ToString("F0");
        labelGold.text = GameScore.Gold.ToString("F0");
        labelMoney.text = GameScore.Money.ToString("F0");

        // Adds this run's free treasure count each time the screen starts.
        GameDataMng.UserInfo.treasureInGame += GameRuntimeData.freeTreasureInGame;

        if ((int)GameScore.Mileage > GameDataMng.UserInfo.SingleStageMileage)
        {
            GameDataMng.UserInfo.SingleStageMileage = (int)GameScore.Mileage;
        }

        // StageIdSelected counts from 1, hence the index stageID - 1; the check keeps it within
        // rankInfos, so stage 3 with 3 entries reads index 2.
        int stageID = GameDataMng.UserInfo.StageIdSelected;
        if (stageID <= GameDataMng.UserInfo.rankInfos.Count)
        {
            // A new best flags the score as changed and not yet committed; Score below always
            // takes this run's total.
            if (GameScore.totalScore > GameDataMng.UserInfo.rankInfos[stageID - 1].ScoreHistory)
            {
                GameDataMng.UserInfo.isChangeScore = true;
                GameDataMng.UserInfo.isRankCommit = false;
                GameDataMng.UserInfo.rankInfos[stageID - 1].ScoreHistory = GameScore.totalScore;
            }
            GameDataMng.UserInfo.rankInfos[stageID - 1].Score = GameScore.totalScore;
            GameDataMng.UserInfo.Mileages = (int)GameScore.Mileage;
        }

        UserInfoUtil.SetMileages((int)GameScore.Mileage);

        //更新金币总数
        GameObject GoldAccount = GenericHelper.FindChildByName(this.gameObject, "Sprite - Score");
        UILabel totalGoldAccount = GenericHelper.FindChildWidgetByName<UILabel>(GoldAccount, "Label");

        // This is Unity's object check, so a missing label only skips the text; the gold is still
        // added.
        if (totalGoldAccount)
        {
            totalGoldAccount.text = GameScore.totalGold.ToString();
        }

        // Save runs after all the user-data changes above.
        UserInfoUtil.AddGold(GameScore.totalGold);
        UserInfoUtil.Save();
    }

    void SetLabelText()
    {
    }

    void InitButtons()
    {
        //组件和按钮事件       
        buttonRoleUpgrade = GenericHelper.FindChildByName(this.gameObject, "Button - RoleUpgrade");
        buttonWeaponUpgrade = GenericHelper.FindChildByName(this.gameObject, "Button - WeaponUpgrade");
        buttonReturnMain = GenericHelper.FindChildByName(this.gameObject, "Button - MainMenu");
        buttonSkateUpgrade = GenericHelper.FindChildByName(this.gameObject, "Button - SkateUpgrade");
        buttonRestart = GenericHelper.FindChildByName(this.gameObject, "Button - Restart");
        allInfos = GenericHelper.FindChildByName(this.gameObject, "AllInfos");
        buttonGetAll = GenericHelper.FindChildByName(this.gameObject, "Button - GetAll");

        // Return and restart stay hidden until a reward is claimed and ChangeLabelState shows
        // them; get-all is shown meanwhile.
        buttonReturnMain.SetActive(false);
        buttonGetAll.SetActive(true);

        buttonRestart.SetActive(false);

        GameObject btn1 = GenericHelper.FindChildByName(this.gameObject, "GiftGroup1");
        GameObject btn2 = GenericHelper.FindChildByName(this.gameObject, "GiftGroup2");
        GameObject btn3 = GenericHelper.FindChildByName(this.gameObject, "GiftGroup3");

        cards.Add(btn1);
        cards.Add(btn2);
        cards.Add(btn3);
        SetState(btn1);
        SetState(btn2);
        SetState(btn3);

        // Role and weapon upgrades only appear once the guide is finished; the skate button is not
        // gated.
        buttonRoleUpgrade.SetActive(GameDataMng.UserInfo.finishGuide);
        buttonWeaponUpgrade.SetActive(GameDataMng.UserInfo.finishGuide);

        if (buttonReturnMain)
        {
            UIEventListener.Get(buttonReturnMain).onClick = delegate ( GameObject go )
            {
                ReturnMainmenu();
            };
        }

        if (buttonRestart)
        {
            UIEventListener.Get(buttonRestart).onClick = delegate ( GameObject go )
            {
                ToRestart();
            };
        }

        if (this.buttonRoleUpgrade)
        {
            UIEventListener.Get(buttonRoleUpgrade).onClick = delegate ( GameObject go )
            {
                this.OnButtonRoleUpgrade();
            };
        }

        if (this.buttonWeaponUpgrade)
        {
            UIEventListener.Get(buttonWeaponUpgrade).onClick = delegate ( GameObject go )
            {
                this.OnButtonWeaponUpgrade();
            };
        }

        if (this.buttonSkateUpgrade)
        {
            UIEventListener.Get(buttonSkateUpgrade).onClick = delegate ( GameObject go )
            {
                this.OnButtonSkateUpgrade();
            };
        }

        if (this.buttonGetAll)
        {
            UIEventListener.Get(buttonGetAll).onClick = delegate ( GameObject go )
            {
                this.ResBtnCallback();
            };
        }
    }

    void SetState(GameObject parent)
    {
        // The delegate captures this card's group, so a click on any card's Button reports which
        // card was picked.
        GameObject btn = GenericHelper.FindChildByName(parent, "Button");
        UIEventListener.Get(btn).onClick = delegate (GameObject go)
        {
            RewardOneCallback(parent);
        };
    }

    BagReward GetReward(GameObject parent,int config)
    {
        // Utility.Draw takes the config number, writes the drawn item ID through ref and returns
        // the count. When that ID has an ItemConfig, the card shows its image and count and a
        // one-item BagReward is returned. Otherwise the card is left as is and null is returned.
        GameObject icon = GenericHelper.FindChildByName(parent, "image");
        GameObject num = GenericHelper.FindChildByName(parent, "number");
        int ID = 0;
        int cnt = Utility.Draw(config, ref ID);
        ItemConfig itemConfig;
        if (GameDataMng.GameInfo.ItemConfig.TryGetValue(ID, out itemConfig) && itemConfig != null)
        {
            icon.GetComponent<UISprite>().spriteName = itemConfig.Image;
            num.GetComponent<UILabel>().text = cnt.ToString();
            
            BagReward reward = new BagReward();
            reward.AddItem(ID, cnt);
            return reward;
        }
         return null;
    }

    public void RewardOneCallback(GameObject obj)
    {
        if (m_rewarded)
        {
            return;
        }
        // Set before anything else so that a second tap, even on another card, returns at once.
        this.m_rewarded = true;

        BagReward reward = new BagReward();
        // Every card is drawn: the picked one uses config 1001 and goes into the reward, while the
        // others draw with 1003 only for display and are greyed out.
        foreach (GameObject item in cards)
        {
            GameObject icon = GenericHelper.FindChildByName(item, "image");
            GameObject num = GenericHelper.FindChildByName(item, "number");
            GameObject card = GenericHelper.FindChildByName(item, "card1");
            if (item == obj) //抽中
            {
                reward.AddReward(GetReward(item,1001));
            }
            else//未抽中
            {
                GetReward(item, 1003);
                card.GetComponent<UITexture>().color = Color.gray;
                icon.GetComponent<UISprite>().color = Color.gray;
                num.GetComponent<UILabel>().color = Color.gray;
            }
        }

        // Mode 1 animates all cards but shows the effect only on the picked one.
        GetReward(1, reward,obj);
    }

    void GetReward(int cnt,BagReward reward,GameObject obj)
    {
        // cnt picks the reveal: 3 gives every card its effect after a second, 1 gives it only to
        // obj, and any other value skips the animation. In all cases the reward is added, saved
        // and the buttons are switched.
        if (cnt == 3)
        {
            foreach (GameObject item in cards)
            {
                item.GetComponent<Animation>().Play();
                StartCoroutine(PlayAnimation(item, 1f));
            }
        }
        else if (cnt == 1)
        {
            foreach (var item in cards)
            {
                item.GetComponent<Animation>().Play();
                if (item == obj)
                {
                    StartCoroutine(PlayAnimation(item, 1f));
                }
            }
        }

        UserInfoUtil.AddReward(reward);
        UserInfoUtil.Save(null);
        ChangeLabelState();
    }

    IEnumerator PlayAnimation(GameObject obj,float time)
    {
        // WaitForSeconds counts scaled time; afterwards the card's child named effect is switched
        // on.
        if(time > 0)
            yield return new WaitForSeconds(time);

        GameObject effect = GenericHelper.FindChildByName(obj, "effect");
        effect.SetActive(true);
    }

    public void ResBtnCallback()
    {
        // Before a claim, this pays 10 diamonds to draw all three cards with config 1003 and keep
        // them all; after a claim, the same button restarts. With fewer than 10 diamonds nothing
        // is spent and a message box opens on DiamondBox.
        if (this.m_rewarded)
        {
            ToRestart();
        }
        else
        {
            BagReward reward = new BagReward();
            if (GameDataMng.UserInfo.Diamond >= 10)
            {
                UserInfoUtil.UseDiamond(10);
                foreach (var item in cards)
                {
                    reward.AddReward(GetReward(item, 1003));
                }
                GetReward(3, reward,null);
            }
            else
            {
                GameObject diamondBox = GenericHelper.FindChildByName(this.gameObject, "DiamondBox");
                UIMessageBox.Create(diamondBox, new MessageBoxData() { body = "钻石不足", Single = true }, null);
            }
        }
    }

    void ChangeLabelState()
    {
        // Also set here so that the paid path, which never passes through RewardOneCallback, ends
        // the claim.
        m_rewarded = true;
        buttonReturnMain.SetActive(true);
        buttonGetAll.SetActive(false);
        buttonRestart.SetActive(true);
    }

    void OnButtonWeaponUpgrade()
    {
        // Each of these four handlers sets chooseModel to a different UIStateId before loading
        // MainMenu.
        GameRuntimeData.chooseModel = (int)UIStateId.Shop;
        SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");
    }

    void OnButtonRoleUpgrade()
    {
        GameRuntimeData.chooseModel = (int)UIStateId.Character;
        SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");
    }

    void OnButtonSkateUpgrade() {
        GameRuntimeData.chooseModel = (int)UIStateId.Skate;
        SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");
    }

    public void ReturnMainmenu()
    {
        GameRuntimeData.chooseModel = (int)UIStateId.MainMenu;
        SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");
    }

    public void ToRestart()
    {
        // With no energy, closing the message box goes back to the main menu instead.
        if (EnergyHelper.Energy < 1)
        {
            UIMessageBox.Create(gameObject, new MessageBoxData() { body = "您的体力不足", Single = true }, (n) =>
            {
                ReturnMainmenu();
            });
        }
        else
        {            
            UserInfoUtil.UseEnergy();
            // SaveEnergyInfo counts the daily mission and requests the level scene load;
            // UserInfoUtil.Save runs after that request.
            SaveEnergyInfo();

            UserInfoUtil.Save();
        }
    }

    void SaveEnergyInfo()
    {
        GameRuntimeData.SetDailyMission("Infinite", 1);
        SceneManager.Share.GotoNextSceneViaPreLoading("ShootLevel_2_1");        
    }

    void RollInfoList()
    {
        // Collects every child of AllInfos into list and starts scrolling the first; list is only
        // appended to, so a second call adds the children again.
        index = 0;
        startPos = new Vector3(520, 0, 0);
        runPos = new Vector3(-5, 0, 0);
        for (int i = 0; i < allInfos.transform.childCount; i++)
        {
            list.Add(allInfos.transform.GetChild(i));
        }

        StartCoroutine(NextRoll(list[index]));
    }

    IEnumerator NextRoll(Transform trans)
    {
        // Moves the item 5 units left per physics step, starting from x 520. After 115 steps it
        // passes -50 and starts the next item, wrapping to the first, so items overlap. This one
        // stops at -1500 after 404 steps.
        bool isGo = false;
        trans.localPosition = startPos;
        while (trans.localPosition.x > -1500)
        {
            trans.localPosition += runPos;
            if (trans.localPosition.x < -50 && !isGo)
            {
                isGo = true;
                if (index < list.Count - 1)
                    index++;
                else
                    index = 0;
                StartCoroutine(NextRoll(list[index]));
            }

            yield return new WaitForFixedUpdate();
        }
    }
}
