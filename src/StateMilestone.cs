/*
 * Draws a milestone path of eleven groups, each a row of point sprites plus a reward button, lit
 * according to the player's mileage and claimed milestones. InitPath disables every group first,
 * then lights the groups the config and claim list allow. SetGroup swaps the sprites, wires the
 * reward click to open a content panel, and shows the reward effect for the milestone that can be
 * claimed next. When that panel reports result 1, InitPath repaints the whole path.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("UI/State Milestone")]
public class StateMilestone : SceneState
{
	private const int PathNumber = 11;
	private GameObject buttonExit;

    void Start()
    {
        this.gameObject.SetActive(true);
		UIStateManager.share.ShowCommon(false);
        Init();
    }

    void Init()
    {
		buttonExit = GenericHelper.FindChildByName(gameObject, "ButtonReturn", true);
		UIEventListener.Get(buttonExit).onClick = go => 
		{
			UIStateManager.share.ToStateMainMenu();
		};
        InitPath();
    }

    void InitPath()
    {
		int mileage = GameDataMng.UserInfo.Mileages;
		// Groups 0 to 10 are reset before any are lit.
		for (int i = 0; i < StateMilestone.PathNumber; i++)
        {
            SetGroup(i, false);
		}
		foreach(KeyValuePair<int, MilestoneConfig> kvp in GameDataMng.GameInfo.MilestoneConfigData)
		{
			if(mileage >= kvp.Value.condition1)
			{
				// With nothing claimed, only the first config entry in enumeration order whose
				// condition1 is met gets lit, and the loop stops there; otherwise each met
				// milestone is lit when it or its predecessor has been claimed.
				if (GameDataMng.UserInfo.MileageList.Count <= 0) 
				{
					SetGroup(kvp.Key, true);
					break;
				}
				else
				{
					if (GameDataMng.UserInfo.MileageList.ContainsKey (kvp.Key - 1)
						|| GameDataMng.UserInfo.MileageList.ContainsKey (kvp.Key)) 
					{
						SetGroup(kvp.Key, true);
					}
				}
			
			}
		}
    }

    void SetGroup(int groupId, bool isEnable)
    {
        GameObject groupParent = GenericHelper.FindChildByName(gameObject, string.Format("{0}{1}", "Group", groupId), true);
		// Up to ten points per group are tried, named Point plus group id plus index; if the group
		// object is missing, the loop ends at once.
		for (int i = 0; i < 10; i++)
        {
            if (groupParent != null)
            {
                GameObject point = GenericHelper.FindChildByName(groupParent, string.Format("{0}{1}{2}", "Point", groupId, i), true);
                if (point != null)
                {
                    point.GetComponent<UISprite>().spriteName = isEnable ? "pointEnable" : "pointDisable";
                }
            }
            else
            {
                break;
            }
        }

        GameObject reward = GenericHelper.FindChildByName(gameObject, string.Format("{0}{1}", "Reward", groupId), true);
        if (reward != null)
        {
            reward.GetComponent<UISprite>().spriteName = isEnable ? "rewardEnable" : "rewardDisable";
            // The handler is assigned with =, so repainting replaces it and does not stack
            // listeners.
            UIEventListener.Get(reward).onClick = go =>
            {
				UIMilestoneContent.Create(gameObject, groupId, (int x)=>
				{
					if(x==1)
					{
						InitPath();
					}
				});
            };  
            GameObject rewardFlag = GenericHelper.FindChildByName(reward,"flag",true);
            rewardFlag.SetActive(isEnable);
            GameObject rewardEffect = GenericHelper.FindChildByName(reward, "Effect", true);
            if (rewardEffect != null)
            {
                if (!isEnable)
                {
                    rewardEffect.SetActive(false);
                }
                else
                {
                    MilestoneConfig config = GameRuntimeData.GetMilestoneConfig(groupId);
                    if (GameDataMng.UserInfo.Mileages >= config.condition1 && !GameDataMng.UserInfo.MileageList.ContainsKey(config.id))
                    {
                        // For example, with mileage meeting milestone 3's condition, ids 0 to 2
                        // claimed and 4 not, id 3 passes both checks and its effect shows.
                        if (config.id == 0 || (GameDataMng.UserInfo.MileageList.ContainsKey(config.id - 1) && !GameDataMng.UserInfo.MileageList.ContainsKey(config.id + 1)))
                        {
                            rewardEffect.SetActive(true);
                        }
                    }
                }
            }
        }
    }
}
