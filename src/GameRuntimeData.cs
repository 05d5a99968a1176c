using System.Collections.Generic;

/// <summary>
/// Session state shared between screens and scenes and never saved: selections, the chosen mode
/// and stage, flags that ask the currency bar to refresh, and the missions in play.
/// </summary>
public static class GameRuntimeData
{
    /// <summary>The screen StateLoading opens (a UIStateId).</summary>
    public static int chooseModel;
    public static int currentSelectPeople;
    public static int currentCostume;
    public static int costumeIconID;
    public static int currentselectEquipment;
    public static int stageIDFinite = 1;
    public static int currentRandomStage;
    public static int selectFromMissionId;
    public static int chargeChooseId;
    public static int freeTreasureInGame;
    public static int sginRewards;
    public static string orderId;

    public static bool isGuide;
    public static bool isGuidingFromPause;
    public static bool isEnterFromMission;
    public static bool isSetRepairButton;
    public static bool showEnergyFinite;
    public static bool freeRevive;
    public static bool goldChange;
    public static bool diamondChange;
    public static bool energyChange;

    public static StarRewardInfo starReward;
    public static StageCompleteInfo stageCompleteInfo;
    public static List<ActivityInfo> signInfos = new List<ActivityInfo>();

    /// <summary>Seconds between two plays of a costume's effect in the menu.</summary>
    public static float loopAnimationTime = 5f;

    /// <summary>Daily missions drawn each day.</summary>
    public static int dailyMissionNumber = 3;

    /// <summary>Every mission, keyed by its id (SetAllMission fills it).</summary>
    public static Dictionary<int, MissionInfo> allMissions = new Dictionary<int, MissionInfo>();

    static Dictionary<int, string> mActiveIcons;

    /// <summary>Item id to its sprite.</summary>
    public static Dictionary<int, string> activeIcons
    {
        get
        {
            if (mActiveIcons == null)
            {
                mActiveIcons = new Dictionary<int, string>();
                foreach (KeyValuePair<int, ItemConfig> item in GameDataMng.GameInfo.ItemConfig)
                {
                    mActiveIcons.Add(item.Key, item.Value.Image);
                }
            }
            return mActiveIcons;
        }
    }

    public static void SetAllMission()
    {
        allMissions.Clear();
        foreach (KeyValuePair<int, MissionConfig> mission in GameDataMng.GameInfo.MissionConfigs)
        {
            allMissions.Add(mission.Key, new MissionInfo(mission.Key));
        }
    }

    public static List<MissionConfig> GetMission(int missionType)
    {
        List<MissionConfig> missions = new List<MissionConfig>();
        foreach (KeyValuePair<int, MissionConfig> mission in GameDataMng.GameInfo.MissionConfigs)
        {
            if (mission.Value.type == missionType)
            {
                missions.Add(mission.Value);
            }
        }
        return missions;
    }

    /// <summary>
    /// Counts amount towards today's missions whose condition this is (a finished one waits in
    /// checkMissionList to be claimed), and towards the run's side mission.
    /// </summary>
    public static void SetDailyMission(string condition, int amount)
    {
        UserInfo user = GameDataMng.UserInfo;
        foreach (int id in new List<int>(user.missionList.Keys))
        {
            MissionInfo info;
            if (!allMissions.TryGetValue(id, out info) || info.GetCondition() != condition)
            {
                continue;
            }

            user.missionList[id] += amount;
            info.Completion = user.missionList[id];
            if (info.Completion >= info.GetTarget() && !user.checkMissionList.ContainsKey(id))
            {
                user.checkMissionList.Add(id, false);
                user.missionFinishNumber++;
            }
        }

        if (GameDataMng.BattleInfo != null && GameDataMng.BattleInfo.CurrentMission != null
            && GameDataMng.BattleInfo.CurrentMission.GetCondition() == condition)
        {
            GameDataMng.BattleInfo.CurrentMission.Completion += amount;
            // The run's mission popup shows the new count.
            GSPanelMission.instance.SetMissionNumber(GameDataMng.BattleInfo.CurrentMission);
        }
    }

    public static MilestoneConfig GetMilestoneConfig(int id)
    {
        MilestoneConfig config;
        GameDataMng.GameInfo.MilestoneConfigData.TryGetValue(id, out config);
        return config;
    }

    /// <summary>
    /// The skill items sold before a run.
    /// </summary>
    public static List<SkillDB.SkillData> GetAllItems()
    {
        List<SkillDB.SkillData> items = new List<SkillDB.SkillData>();
        foreach (KeyValuePair<SkillDB.SkillEnum, SkillDB.SkillData> skill in Database.instance.skillDB.skillData)
        {
            if (skill.Value.priceType != 0)
            {
                items.Add(skill.Value);
            }
        }
        return items;
    }

    public static WeaponData GetWeaponData(int weaponId)
    {
        foreach (WeaponData data in GameDataMng.GameInfo.weaponData)
        {
            if (data.id == weaponId)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// The weapons the shop sells: all but the skill weapons.
    /// </summary>
    public static List<WeaponData> GetWeaponsInShop()
    {
        List<WeaponData> weapons = new List<WeaponData>();
        foreach (WeaponData data in GameDataMng.GameInfo.weaponData)
        {
            if (!data.isSkillUsed)
            {
                weapons.Add(data);
            }
        }
        return weapons;
    }

    public static WeaponData GetPlayerWeaponSelected()
    {
        return GetWeaponData(GameDataMng.UserInfo.MainWeapon);
    }

    public static void SetPlayerWeaponMainSelected(int weaponId)
    {
        GameDataMng.UserInfo.MainWeapon = weaponId;
    }

    /// <summary>
    /// Ends a guide shown from the pause screen.
    /// </summary>
    public static void GuideGroupDisabled()
    {
        isGuidingFromPause = false;
    }

    /// <summary>
    /// Puts the selections and flags back to their starting values.
    /// </summary>
    public static void Clear()
    {
        chooseModel = 0;
        currentSelectPeople = 0;
        currentCostume = 0;
        costumeIconID = 0;
        currentselectEquipment = 0;
        stageIDFinite = 1;
        currentRandomStage = 0;
        selectFromMissionId = 0;
        chargeChooseId = 0;
        freeTreasureInGame = 0;
        sginRewards = 0;
        orderId = null;
        isGuide = false;
        isGuidingFromPause = false;
        isEnterFromMission = false;
        isSetRepairButton = false;
        showEnergyFinite = false;
        freeRevive = false;
        goldChange = false;
        diamondChange = false;
        energyChange = false;
        starReward = null;
        stageCompleteInfo = null;
        signInfos = new List<ActivityInfo>();
    }
}
