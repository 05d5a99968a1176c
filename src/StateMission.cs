/*
 * Shows the player's missions as grid items cloned from a template. On start it repairs the stored
 * list, replacing ids no longer in allMissions with random unused ones and pruning stale check
 * entries. If the list is then empty, it draws a fresh daily set before listing. Each step that
 * changes the stored lists saves them through UserInfoUtil.Save. ResetMission destroys the created
 * items and empties the local list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StateMission : SceneState 
{
    private List<UIMissionItem> missionList = new List<UIMissionItem>();

    private void initIcon()
    {
       
    }

    void Start()
    {
        this.gameObject.SetActive(true);
		UIStateManager.share.ShowCommon(true);
        Init();        
    }

    void Init()
    {
        GameObject buttonReturn = GenericHelper.FindChildByName(transform.gameObject, "Button - Return", true);
        UIEventListener.Get(buttonReturn).onClick = OnButtonReturn;
        // Repair runs before listing so every stored id can be looked up in allMissions when items
        // are built.
        CheckLostMission();
        InitMissionList();
        initIcon();
    }

    void InitMissionList()
    {
        int dailyMissionNum = GameRuntimeData.dailyMissionNumber;
        // A non-empty stored list is shown as it is; only an empty one gets a new daily set drawn
        // into it first.
        if (GameDataMng.UserInfo.missionList.Count > 0)
        {           
            SetMissionItem(GameDataMng.UserInfo.missionList);
        }
        else
        {
            SetDailyMissionList(dailyMissionNum, GameDataMng.UserInfo.missionList, GameDataMng.UserInfo.checkMissionList);
            SetMissionItem(GameDataMng.UserInfo.missionList);
            GameDataMng.UserInfo.checkMissionList.Clear();
        }
    }

    void SetMissionItem(Dictionary<int, int> missions)
    {
        GameObject grid = GenericHelper.FindChildByName(transform.gameObject, "Grid", true);
        GameObject template_item = GenericHelper.FindChildByName(grid, "Template_Item", true);
        foreach (var obj in missions)
        {
            GameObject item = NGUITools.AddChild(grid, template_item);
            item.SetActive(true);
            UIMissionItem missionItem = item.AddComponent<UIMissionItem>();
            // Only the keys pick the mission data here; the stored values are not read.
            missionItem.Init(GameRuntimeData.allMissions[obj.Key]);
            missionList.Add(missionItem);
        }
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    void SetDailyMissionList(int dailyMissionNumber, Dictionary<int, int> missionList, Dictionary<int, bool> checkMissions)
    {
        // Picks are drawn from the ids allMissions holds, which may have gaps.
        int number = GameRuntimeData.allMissions.Count;
        int i = 0;
        // Loops until enough distinct ids are found, or every mission is taken.
        while(i < dailyMissionNumber && i < number)
        {
            // Duplicate draws are retried; this path is reached only with an empty list, so with 3
            // missions and dailyMissionNumber 5 the loop stops after 3 distinct ids.
            int missionId = GameRuntimeData.allMissions.Keys.ElementAt(UnityEngine.Random.Range(0, number));
            if (!missionList.ContainsKey(missionId))
            {
                missionList.Add(missionId,0);
                i++;
            }
        }
        // Starting a new daily set discards the old check entries before saving.
        checkMissions.Clear();
        UserInfoUtil.Save();
    }

    void CheckLostMission()
    {
        List<int> tempRemoveMissionNumberList = new List<int>();
        List<int> tempAddMissionNumberList = new List<int>();
        if (GameDataMng.UserInfo.missionList.Count > 0)
        {
            foreach (var tempMission in GameDataMng.UserInfo.missionList)
            {
                if (!GameRuntimeData.allMissions.ContainsKey(tempMission.Key))
                {
                    tempRemoveMissionNumberList.Add(tempMission.Key);
                    // Random ids of allMissions are redrawn until the new one is in neither the
                    // stored list nor the ids already added, while such an id is left.
                    while (tempAddMissionNumberList.Count < tempRemoveMissionNumberList.Count
                        && GameRuntimeData.allMissions.Keys.Any(k => !GameDataMng.UserInfo.missionList.ContainsKey(k) && !tempAddMissionNumberList.Contains(k)))
                    { 
                        var randomNumber = GameRuntimeData.allMissions.Keys.ElementAt(UnityEngine.Random.Range(0, GameRuntimeData.allMissions.Count));
                        if (!GameDataMng.UserInfo.missionList.ContainsKey(randomNumber) && !tempAddMissionNumberList.Contains(randomNumber))
                        {
                            tempAddMissionNumberList.Add(randomNumber);
                        }
                    }
                }
            }

            // Removals and additions are collected first and applied after the loop, since
            // changing the dictionary while enumerating it throws.
            foreach (var omitMissionNum in tempRemoveMissionNumberList)
            {
                GameDataMng.UserInfo.missionList.Remove(omitMissionNum);
            }
            foreach (var addMissionNum in tempAddMissionNumberList)
            {
                GameDataMng.UserInfo.missionList.Add(addMissionNum, 0);
            }
            // ToList takes a snapshot, so entries can be removed inside the loop.
            foreach (var mission in GameDataMng.UserInfo.checkMissionList.ToList())
            {
                if (!GameRuntimeData.allMissions.ContainsKey(mission.Key))
                {
                    GameDataMng.UserInfo.checkMissionList.Remove(mission.Key);
                }
            }
            UserInfoUtil.Save();
        }
    }

    public void OnButtonReturn(GameObject go)
    {
        UIStateManager.share.ToStateMainMenu();
    }
	
	public void ResetMission()
	{
		foreach (var item in missionList) {
			// Items already destroyed compare false through Unity's object bool check and are
			// skipped.
			if (item) {
				Destroy(item.gameObject);
			}
		}
		missionList.Clear();
	}
}
