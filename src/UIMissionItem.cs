/*
 * Displays one mission row. Init fills in the description, reward count and icon, then draws one
 * of three states from the user's data. If checkMissionList holds the mission as true, its reward
 * has been claimed; if it holds it as false, the mission is complete and waits on its reward
 * button. Any other mission shows partial progress from missionList. GetReward grants the rewards,
 * marks the mission claimed, opens the panel's reward popup and saves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

internal class UIMissionItem : MonoBehaviour
{
    private MissionInfo	missionInfo;
	private UILabel	cdLabel;
	private GameObject	rewardBtn;
	private UISlider conSlider;
    private UILabel contentLabel;
    private UILabel numberLabel;
    private UILabel timeLabel;
	private UISprite imageSprite;
	private GameObject getFlag;
	private bool m_start = false;
	private GameObject	effectOfMission;

	private void Start ()
	{
		// The m_start flag makes the child lookups run only once, whether Init calls Start first
		// or Unity does.
		if(m_start)
		{
			return;
		}

		m_start = true;
		cdLabel		= GenericHelper.FindChildByName(gameObject, "MissionTime", true).GetComponent<UILabel>();
		conSlider	= GenericHelper.FindChildByName(gameObject, "Foreward1", true).GetComponent<UISlider>();
		contentLabel= GenericHelper.FindChildByName(gameObject, "MissionContent", true).GetComponent<UILabel>();
		numberLabel	= GenericHelper.FindChildByName(gameObject, "RewardNumber", true).GetComponent<UILabel>();
		imageSprite	= GenericHelper.FindChildByName(gameObject, "RewardImage", true).GetComponent<UISprite>();
		getFlag		= GenericHelper.FindChildByName(gameObject, "underway", true);
		rewardBtn	= GenericHelper.FindChildByName(gameObject, "ButtonReward", true);
		UIEventListener.Get(rewardBtn).onClick = GetReward;
		effectOfMission = GenericHelper.FindChildByName(gameObject, "fx_ui_lightening_01", true);
	}

	public void Init(MissionInfo missionInfo)
	{
		Start();
		this.missionInfo = missionInfo;
		contentLabel.text= 	missionInfo.GetDesc();
		numberLabel.text = 	missionInfo.GetRewardNum().ToString();
		imageSprite.spriteName = missionInfo.GetIcon1();
		if(GameDataMng.UserInfo.checkMissionList.ContainsKey(missionInfo.ID))
		{
			if(GameDataMng.UserInfo.checkMissionList[missionInfo.ID])
			{
				ShowFull(true);
			}
			else
			{
				ShowFull(false);
			}	
		}
		else
		{
			ShowPart();
		}		
	}

	private void ShowFull(bool isGet)
	{
		conSlider.value	= 1;
		cdLabel.text = string.Format("{0}/{1}", GetTarget(missionInfo.GetTarget()), GetTarget(missionInfo.GetTarget()));
		// The button is shown only for an unclaimed reward. While it is active the effect shows
		// and the slider's parent is hidden, and otherwise the reverse. activeInHierarchy is also
		// false when a parent is inactive.
		rewardBtn.SetActive(!isGet);
		if(rewardBtn.activeInHierarchy)
		{
			effectOfMission.SetActive(true);
			conSlider.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			effectOfMission.SetActive(false);
			conSlider.transform.parent.gameObject.SetActive(true);
		}
		getFlag.SetActive(isGet);	
	}

	private void ShowPart()
	{
		int missionNum = GameDataMng.UserInfo.missionList[missionInfo.ID];
		// Progress is a float ratio, so 3 done of a target of 10 gives a slider value of 0.3 and
		// the label "3/10".
		conSlider.value = (float)missionNum / (float)missionInfo.GetTarget();
		cdLabel.text = string.Format("{0}/{1}",missionNum, GetTarget(missionInfo.GetTarget()));
		rewardBtn.SetActive(false);
		getFlag.SetActive(false);
	}

	private string GetTarget(int target)
	{
		return target.ToString();
	}

	public MissionInfo GetMissionInfo()
	{
		return missionInfo;
	}
	
	public void GetReward(GameObject go)
	{
		conSlider.value = 0;
		Dictionary<int,int> rewards = missionInfo.GetRewards();
		int id = 0;
		foreach(KeyValuePair<int,int> kv in rewards)
		{
			UserInfoUtil.AddItem(kv.Key,kv.Value);
			// id keeps only the last key enumerated, so only that reward's type raises the gold,
			// diamond or energy change flag.
			id = kv.Key;
		}

		if(id == (int)ItemTypeEnum.ITEMSTYPE_GOLD)
		{
			GameRuntimeData.goldChange = true;
		}
		else if(id == (int)ItemTypeEnum.ITEMSTYPE_DIAMOND)
		{
			GameRuntimeData.diamondChange = true;
		}
		else if(id == (int)ItemTypeEnum.ITEMSTYPE_ENERGY)
		{
			GameRuntimeData.energyChange = true;
		}

		UIStateManager.share.ShowCommon(true);
		if(effectOfMission)
		{
			effectOfMission.SetActive(false);
		}

		// The claim is marked before ShowFull(true) redraws the row and before saving, so the
		// saved data includes it.
		GameDataMng.UserInfo.checkMissionList[missionInfo.ID] = true;
		ShowFull(true);
		ShowReward();
		UserInfoUtil.Save();
	}

	private void ShowReward()
	{
		GameObject panel  = GenericHelper.GetParentByName(gameObject, "Panel - Mission");
		GameObject root   = GenericHelper.FindChildByName(panel, "mRoot", true); 
		GameObject button = GenericHelper.FindChildByName(root, "buttonAll",true);
		UISprite sp		  = GenericHelper.FindChildWidgetByName<UISprite>(root, "Spritebg",true);
		UILabel rl		  = GenericHelper.FindChildWidgetByName<UILabel>(root, "LabelNum",true);
		
		// The popup's button only hides the popup root again.
		UIEventListener.Get(button).onClick = delegate(GameObject go)
		{
			root.SetActive(false);
		};

		// The popup is shown before the empty check, so with no rewards it opens with its previous
		// contents.
		root.SetActive(true);
		Dictionary<int,int> rewards = missionInfo.GetRewards();
		if(rewards.Count <= 0)
		{
			return;
		}

		foreach(KeyValuePair<int,int> kv in rewards)
		{
			// Each pass overwrites the same sprite and label, so the popup shows the last reward.
			// Gold uses the "money" sprite and any other item "diamond", and an amount of 100
			// reads "x100".
			if(kv.Key == (int)ItemTypeEnum.ITEMSTYPE_GOLD)
			{
				sp.spriteName = "money";
			}
			else
			{
				sp.spriteName = "diamond";
			}
			rl.text = "x" + kv.Value;
		}
		
	}
}
