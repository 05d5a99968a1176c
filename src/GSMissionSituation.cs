/*
 * Shows the result of a finite-stage mission, followed by a three-card reward draw. Start runs
 * Init first, which finds the reward widgets and binds the cards, because Start later uses the
 * first-reward panel that Init caches. Start then scores the run in stars, updates saved stage
 * progress, grants any first-clear gold and diamonds and unlocks the next stage. The player may
 * then flip one card for free or pay 10 diamonds to take all three, and m_rewarded stops a second
 * claim. OnDisable saves the user data gathered here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GSMissionSituation : SceneState
{

    private int rewardNumber = 0;

    /// <summary>
    /// Set once any card reward is granted. After that, card clicks are ignored and the confirm
    /// button returns to the main menu.
    /// </summary>
    private bool m_rewarded = false;

    private GameObject labelGetAll;
    private GameObject labelRestart;

    private GameObject firstreward;
    private GameObject labelGet;

    private static System.Action jp;

    /// <summary>
    /// The three gift groups, in the order Init adds them; every reward loop and animation walks
    /// this list.
    /// </summary>
    System.Collections.Generic.List<GameObject> cards = new System.Collections.Generic.List<GameObject>();

    void Start()
    {
		// Must run before the code below, which uses firstreward as set by Init.
		Init ();

        GameObject AnchorScale = GenericHelper.FindChildByName(gameObject, "AnchorScale", true);
		GenericHelper.IpadScale(AnchorScale, false);
        StageFiniteMissionConfig stageMissionConfig = GameDataMng.GameInfo.StageFiniteMissionConfigs[GameRuntimeData.stageIDFinite];

        UILabel NewLabel = GenericHelper.FindChildWidgetByName<UILabel>(gameObject, "Success", true);
        GameObject soldierObj = GenericHelper.FindChildByName(gameObject, "SpriteSoldier", true);
        UILabel missionDesignation = GenericHelper.FindChildWidgetByName<UILabel>(soldierObj, "MissionDesignation", true);
        UISprite soldierIcon = soldierObj.GetComponent<UISprite>();

        if (missionDesignation)
        {
            missionDesignation.text = stageMissionConfig.description;
        }

        if (soldierIcon)
        {
            soldierIcon.spriteName = stageMissionConfig.spriteName;
        }

        GameObject buttonReturn = GenericHelper.FindChildByName(gameObject, "Button - Return", true);
        GameObject buttonRestart = GenericHelper.FindChildByName(gameObject, "Button - Restart", true);

        if (buttonReturn)
        {
            UIEventListener.Get(buttonReturn).onClick = (GameObject go) => { ReturnToMainMenu(); };
        }
        if (buttonRestart)
        {
            UIEventListener.Get(buttonRestart).onClick = (GameObject go) => { RestartGame(); };
        }

        StageMissionInfo stageMissionInfoOne = GameDataMng.UserInfo.StageMission[GameRuntimeData.stageIDFinite];

        var star  = GSStageMission.Share.GetMissionNumber();
        // The stage keeps the most star thresholds any of its runs reached; OnDisable saves it.
        int starsReached = (star >= stageMissionConfig.starOne ? 1 : 0) + (star >= stageMissionConfig.starTwo ? 1 : 0) + (star >= stageMissionConfig.starThree ? 1 : 0);
        stageMissionInfoOne.star = Mathf.Max(stageMissionInfoOne.star, starsReached);
        bool  isSuccess = false;
        GameObject StarOne = GenericHelper.FindChildByName(gameObject, "StarOne", true);
        // The free treasure gathered during the run is added to the saved total each time this
        // screen starts, whether the run was won or lost.
        GameDataMng.UserInfo.treasureInGame += GameRuntimeData.freeTreasureInGame;
       

        // Only reaching the third threshold counts as a clear; fewer stars take the failure branch
        // even when starOne was met.
        if (star >= stageMissionConfig.starThree)
		{
            if (NewLabel) 
			{
                NewLabel.text = "通关成功";
			}
            isSuccess = true;
            if (StarOne) 
			{
                StarOne.GetComponent<UISprite>().spriteName = "MissionStarbg1";
                StarOne.transform.FindChild("SpriteStarM").gameObject.SetActive(true);
			}

			//通关成功时奖励

			int stageId = GameDataMng.UserInfo.StageIdSelected;

			// First-clear rewards are paid once per selected stage. The flag is set before paying,
			// so a stage with no finite config still gets the flag but no items.
			if (!UserInfoUtil.IsStageFirstRewarded (stageId)) 
			{
				UserInfoUtil.SetStageFirstReward (stageId);
				firstreward.SetActive (true);
				StageFiniteConfig stageConfig;
				GameDataMng.GameInfo.StageFiniteConfigs.TryGetValue (GameRuntimeData.stageIDFinite, out stageConfig);
				if (stageConfig != null) {
					UILabel first = GenericHelper.FindChildWidgetByName<UILabel> (firstreward, "FirstReward", true);
					int gold;
					// A reward type missing from firstReward leaves gold at 0, so the label shows
					// 0 and AddItem is called with 0.
					stageConfig.firstReward.TryGetValue ((int)ItemTypeEnum.ITEMSTYPE_GOLD, out gold);
					if (first) {
						first.text = gold.ToString ();
					}
					
					UILabel second = GenericHelper.FindChildWidgetByName<UILabel> (firstreward, "SecondReward", true);
					int diamond;
					stageConfig.firstReward.TryGetValue ((int)ItemTypeEnum.ITEMSTYPE_DIAMOND, out diamond);
					if (second) {
						second.text = diamond.ToString ();
					}

					UserInfoUtil.AddItem ((int)ItemTypeEnum.ITEMSTYPE_GOLD, gold);
					UserInfoUtil.AddItem ((int)ItemTypeEnum.ITEMSTYPE_DIAMOND, diamond);
				}

			} 
			else 
			{
				firstreward.SetActive (false);
			}



            rewardNumber++;

            ShootManager.instance.SetMusicAndVoice(ShootManager.instance.successMusic);
			

			stageMissionInfoOne.Flag = 1;
            int first_not_pass = 0;
            int last_pass = 0;

            foreach (KeyValuePair<int, StageMissionInfo> info in GameDataMng.UserInfo.StageMission)
            {
                first_not_pass++;
                if (info.Value.Flag == 0) break;
                else last_pass++;
            }
			
		}
		else 			
		{
			if (NewLabel)
			{
				NewLabel.text = "通关失败";
			}    
            ShootManager.instance.SetMusicAndVoice(ShootManager.instance.missionFailMusic);
            if (StarOne) 
			{
                StarOne.GetComponent<UISprite>().spriteName = "StageFiniteSelectStarbg";
			}
		}

        // The next stage is unlocked only after a clear, only when the current id differs from the
        // number of stage entries, and only if both its saved progress and its config exist.
        if (isSuccess && GameRuntimeData.stageIDFinite != GameDataMng.UserInfo.StageMission.Count)
        {
            StageFiniteConfig nextStageConfig;
            StageMissionInfo stageMissionInfo;
            GameDataMng.UserInfo.StageMission.TryGetValue(GameRuntimeData.stageIDFinite + 1, out stageMissionInfo);
            GameDataMng.GameInfo.StageFiniteConfigs.TryGetValue(GameRuntimeData.stageIDFinite + 1, out nextStageConfig);
            if (stageMissionInfo !=null && nextStageConfig != null)
            {
                stageMissionInfo.locked = 1; 
                // The map index groups stages in tens: stageId 10 gives (9 / 10) + 1 = 1 and
                // stageId 23 gives (22 / 10) + 1 = 3.
                GameDataMng.UserInfo.stageMapFinite = (stageMissionInfo.stageId - 1) / 10 + 1;
            }
        }

        // Mileage is recorded for the daily mission on both outcomes.
        GameRuntimeData.SetDailyMission("MilageInFinite", (int)GameScore.Mileage);
    }

    IEnumerator StarsPlay()
    {
        int cardNum = cards.Count;
        for (var i = 0; i < cardNum; i++)
        {
            cards[i].SetActive(true);
            cards[i].GetComponent<Animation>().Play();
            yield return new WaitForSeconds(0.8f);
        }
    }


	/// <summary>
	/// Saves the user data changed in Start and by the card draw whenever this component is
	/// disabled, then calls OnLeave.
	/// </summary>
	void OnDisable()
	{
		UserInfoUtil.Save (null);
		OnLeave ();
	}

	void ReturnToMainMenu()
	{
        GameRuntimeData.chooseModel = (int)UIStateId.Challenge;
        SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");
	}

	void RestartGame()
	{
        // Without energy the player gets a message whose callback returns to the main menu.
        // Otherwise one energy is spent and the level is loaded from Save's callback.
        if (EnergyHelper.Energy < 1)
        {
            UIMessageBox.Create(gameObject, new MessageBoxData { body = "您的体力不足", Single = true }, (n) =>
            {
                ReturnToMainMenu();
            });
            return;
        }
        EnergyHelper.UseEnergy();

        UserInfoUtil.Save(() =>
        {
            SceneManager.Share.GotoNextSceneViaPreLoading("ShootLevel_2_1");
        });
	}

	private void Init()
	{
		GameObject MainBtn = GenericHelper.FindChildByName (gameObject, "ButtonConfirm", true);

		UIEventListener.Get (MainBtn).onClick = delegate (GameObject go) 
		{
			MainBtnCallback ();

		};
		// Two labels sit on the confirm button: the all-gifts label shows until a reward is taken,
		// then ChangeLabelState swaps in the restart label.
		labelGetAll = GenericHelper.FindChildByName(MainBtn, "LabelAllgift", true);
		labelRestart = GenericHelper.FindChildByName (MainBtn, "LabelRestart", true);

        firstreward = GenericHelper.FindChildByName(gameObject, "SpriteFirstReward", true);
        labelGet = GenericHelper.FindChildByName(gameObject, "LabelGetRd", true);
		labelGet.SetActive (true);

		GameObject giftItem1 = GenericHelper.FindChildByName(gameObject, "GiftGroup1", true);
		GameObject giftItem2 = GenericHelper.FindChildByName(gameObject, "GiftGroup2", true);
		GameObject giftItem3 = GenericHelper.FindChildByName(gameObject, "GiftGroup3", true);
		cards.Add (giftItem1);
		cards.Add (giftItem2);
		cards.Add (giftItem3);
		SetState (giftItem1);
		SetState (giftItem2);
		SetState (giftItem3);
	}

	/// <summary>
	/// Binds the card's child Button so that a click passes the whole card group to
	/// RewardOneCallback.
	/// </summary>
	private void SetState(GameObject parent)
	{
		GameObject btn = GenericHelper.FindChildByName (parent, "Button", true);
		UIEventListener.Get (btn).onClick = delegate (GameObject go) {
			RewardOneCallback(parent);
		};
	}


	public void RewardOneCallback(GameObject obj)
	{
		// Blocks a second pick, and also a pick made after buying all three.
		if (m_rewarded)
			return;

		m_rewarded = true;
		BagReward result = new BagReward();

		foreach(var card in cards)
		{
			GameObject icon = GenericHelper.FindChildByName(card, "image", true);
			GameObject number = GenericHelper.FindChildByName(card, "number", true);
			GameObject cardBg = GenericHelper.FindChildByName (card, "card1", true);

			if (card == obj)
			{
				// Only the picked card draws with config 1001 and goes into the reward. The other
				// two draw with 1003 just to show what they held, then turn gray.
				result.AddReward(GetReward(card, 1001));
			}
			else
			{
				GetReward(card, 1003);
                cardBg.GetComponent<UITexture>().color = Color.gray;
				icon.GetComponent<UISprite>().color = Color.gray;
				number.GetComponent<UILabel>().color = Color.gray;
			}
		}
		// Mode 1 animates every card but lights the effect on the picked one only, then grants and
		// saves the reward.
		GetReward (1, result, obj);
	}

	/// <summary>
	/// Draws one item with the given config: Utility.Draw returns the amount and fills itemId. When
	/// the item has a config, the card shows its image and amount and a one-item BagReward is
	/// returned. Otherwise the card is left as it was and null is returned.
	/// </summary>
	private BagReward GetReward(GameObject parent, int config)
	{
		GameObject icon = GenericHelper.FindChildByName (parent, "image", true);
		GameObject number = GenericHelper.FindChildByName (parent, "number", true);

		int itemId = 0;
		int val = Utility.Draw (config, ref itemId);

		ItemConfig cfg;
		if (GameDataMng.GameInfo.ItemConfig.TryGetValue(itemId, out cfg) && cfg != null) 
		{
			icon.GetComponent<UISprite> ().spriteName = cfg.Image;
			number.GetComponent<UILabel> ().text = val.ToString ();

			BagReward result = new BagReward();
			result.AddItem (itemId, val);
			return result;
		}

		return null;
	}

	/// <summary>
	/// Waits the given number of seconds, skipping the wait for zero or less, then shows the card's
	/// effect child.
	/// </summary>
	private IEnumerator PlayAnimation(GameObject obj, float time)
	{
		if (time > 0)
		{
			yield return new WaitForSeconds (time);
		}

		GameObject effect = GenericHelper.FindChildByName (obj, "effect", true);
		effect.SetActive (true);
	}

	/// <summary>
	/// cnt selects the reveal. A value of 3 animates every card and lights every effect after one
	/// second, 1 animates every card and lights only obj's effect, and any other value plays
	/// nothing. In all cases the reward is then granted and saved and the labels switch.
	/// </summary>
	private void GetReward(int cnt, BagReward reward, GameObject obj)
	{
		if (cnt == 3) 
		{

			foreach(var card in cards)
			{

				Animation anim = card.GetComponent<Animation> ();
				anim.Play ();
				StartCoroutine (PlayAnimation (card, 1.0f));
			}
		}
		else if (cnt == 1)
		{
			foreach(var card in cards)
			{
				Animation anim = card.GetComponent<Animation> ();
				anim.Play ();


				if(card == obj)
				{
					StartCoroutine (PlayAnimation (card, 1.0f));
				}
			}
		}

		UserInfoUtil.AddReward(reward);
		UserInfoUtil.Save (null);
		ChangeLabelState ();
	}

	public void MainBtnCallback()
	{
		if(m_rewarded)
		{
            GameRuntimeData.chooseModel = (int)UIStateId.Challenge;
            SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");
		}
		else
		{
			BagReward result = new BagReward();
			// Taking all three costs 10 diamonds. With 9 or fewer, a message is opened under
			// Sprite2 and nothing else changes.
			if(GameDataMng.UserInfo.Diamond >= 10)
			{
				foreach(var card in cards)
				{
					result.AddReward(GetReward(card, 1003));
				}

				// The reward is already saved inside GetReward, so the second Save is what stores
				// the 10-diamond deduction made after it.
				GetReward (3, result, null);
				m_rewarded = true;
				UserInfoUtil.UseDiamond (10);
				UserInfoUtil.Save (null);
                
			}
            else
            {
                GameObject dialogParent = GenericHelper.FindChildByName(gameObject, "Sprite2", true);
                UIMessageBox.Create(dialogParent, new MessageBoxData { body = "钻石不足", Single = true}, null);
            }
		}
	}

	/// <summary>
	/// Called after any grant: hides the take-all and get-reward prompts and shows the restart
	/// label.
	/// </summary>
	private void ChangeLabelState() 
	{
		labelGetAll.SetActive (false);
		labelRestart.SetActive (true);
        labelGet.SetActive(false);
	}
}
