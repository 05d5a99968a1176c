using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's static tables. Each table is read from Resources/Data/&lt;Table&gt;.json the first
/// time it is asked for. A table file is a JSON array of rows; the int-keyed tables are indexed
/// here by the row's id, in file order.
/// </summary>
public class GameInfo
{
    static GameInfo()
    {
        // LitJson cannot read a Dictionary<int, int>, so reward maps are written in the tables as
        // "item:amount,item:amount".
        JsonMapper.RegisterImporter<string, Dictionary<int, int>>(ReadRewards);
    }

    private List<WeaponData> mWeaponData;
    private Dictionary<int, WeaponUpgradeConfig> mWeaponUpgradeConfigs;
    private Dictionary<int, PlayerData> mShootData;
    private Dictionary<int, RoleUpgradeConfig> mRoleUpgradeConfigs;
    private Dictionary<int, CostumeData> mCostumeConfigs;
    private Dictionary<int, ItemConfig> mItemConfig;
    private Dictionary<int, ChargeConfig> mChargeConfig;
    private Dictionary<int, LoginRewordConfig> mLoginRewardConfig;
    private Dictionary<int, MilestoneConfig> mMilestoneConfigData;
    private Dictionary<int, MissionConfig> mMissionConfigs;
    private Dictionary<int, TreasureConfig> mTreasureConfig;
    private Dictionary<int, DrawConfig> mDrawConfigs;
    private Dictionary<int, ActivityConfig> mActivityConfigs;
    private Dictionary<int, HappyTimeConfig> mHappyTimeData;
    private Dictionary<int, StarRewardConfig> mStarFiniteConfig;
    private Dictionary<int, StageCompleteRewardConfig> mStageCompleteReward;
    private Dictionary<int, SkateConfig> mSkateData;
    private Dictionary<int, StageFiniteConfig> mStageFiniteConfigs;
    private Dictionary<int, StageFiniteMissionConfig> mStageFiniteMissionConfigs;
    private Dictionary<int, StageMissionConfig> mStageInfiniteMissionConfigs;
    private Dictionary<string, MapBlockData> mMapBlockData;
    private SystemData mSystemData;

    public List<WeaponData> weaponData
    {
        get { return mWeaponData ?? (mWeaponData = LoadTable<WeaponData>("WeaponData")); }
    }

    public Dictionary<int, WeaponUpgradeConfig> WeaponUpgradeConfigs
    {
        get { return mWeaponUpgradeConfigs ?? (mWeaponUpgradeConfigs = LoadTable<WeaponUpgradeConfig>("WeaponUpgradeConfig", row => row.ID)); }
    }

    /// <summary>The roles, keyed by role id.</summary>
    public Dictionary<int, PlayerData> shootData
    {
        get { return mShootData ?? (mShootData = LoadTable<PlayerData>("PlayerData", row => row.id)); }
    }

    /// <summary>The role upgrade rules, keyed by role id.</summary>
    public Dictionary<int, RoleUpgradeConfig> RoleUpgradeConfigs
    {
        get { return mRoleUpgradeConfigs ?? (mRoleUpgradeConfigs = LoadTable<RoleUpgradeConfig>("RoleUpgradeConfig", row => row.ID)); }
    }

    public Dictionary<int, CostumeData> CostumeConfigs
    {
        get { return mCostumeConfigs ?? (mCostumeConfigs = LoadTable<CostumeData>("CostumeData", row => row.id)); }
    }

    public Dictionary<int, ItemConfig> ItemConfig
    {
        get { return mItemConfig ?? (mItemConfig = LoadTable<ItemConfig>("ItemConfig", row => row.ID)); }
    }

    public Dictionary<int, ChargeConfig> ChargeConfig
    {
        get { return mChargeConfig ?? (mChargeConfig = LoadTable<ChargeConfig>("ChargeConfig", row => row.ID)); }
    }

    /// <summary>The sign-in rewards, keyed by day 1 to 7.</summary>
    public Dictionary<int, LoginRewordConfig> LoginRewardConfig
    {
        get { return mLoginRewardConfig ?? (mLoginRewardConfig = LoadTable<LoginRewordConfig>("LoginRewardConfig", row => row.Day)); }
    }

    public Dictionary<int, MilestoneConfig> MilestoneConfigData
    {
        get { return mMilestoneConfigData ?? (mMilestoneConfigData = LoadTable<MilestoneConfig>("MilestoneConfig", row => row.id)); }
    }

    /// <summary>Every mission, keyed by id 1 to Count.</summary>
    public Dictionary<int, MissionConfig> MissionConfigs
    {
        get { return mMissionConfigs ?? (mMissionConfigs = LoadTable<MissionConfig>("MissionConfig", row => row.id)); }
    }

    public Dictionary<int, TreasureConfig> treasureConfig
    {
        get { return mTreasureConfig ?? (mTreasureConfig = LoadTable<TreasureConfig>("TreasureConfig", row => row.id)); }
    }

    /// <summary>The weighted draw tables, keyed by table id.</summary>
    public Dictionary<int, DrawConfig> DrawConfigs
    {
        get { return mDrawConfigs ?? (mDrawConfigs = LoadTable<DrawConfig>("DrawConfig", row => row.ID)); }
    }

    /// <summary>The activities, keyed by activity type 1 to 7.</summary>
    public Dictionary<int, ActivityConfig> ActivityConfigs
    {
        get { return mActivityConfigs ?? (mActivityConfigs = LoadTable<ActivityConfig>("ActivityConfig", row => row.type)); }
    }

    public Dictionary<int, HappyTimeConfig> happyTimeData
    {
        get { return mHappyTimeData ?? (mHappyTimeData = LoadTable<HappyTimeConfig>("HappyTimeConfig", row => row.id)); }
    }

    /// <summary>The campaign star rewards, keyed by the reward id they grant.</summary>
    public Dictionary<int, StarRewardConfig> starFiniteConfig
    {
        get { return mStarFiniteConfig ?? (mStarFiniteConfig = LoadTable<StarRewardConfig>("StarRewardConfig", row => row.rewardID)); }
    }

    /// <summary>The campaign completion rewards, keyed by the stage that earns them.</summary>
    public Dictionary<int, StageCompleteRewardConfig> stageCompleteReward
    {
        get { return mStageCompleteReward ?? (mStageCompleteReward = LoadTable<StageCompleteRewardConfig>("StageCompleteRewardConfig", row => row.targetStage)); }
    }

    public Dictionary<int, SkateConfig> skateData
    {
        get { return mSkateData ?? (mSkateData = LoadTable<SkateConfig>("SkateConfig", row => row.id)); }
    }

    /// <summary>The campaign stages, keyed by stage id 1 to Count.</summary>
    public Dictionary<int, StageFiniteConfig> StageFiniteConfigs
    {
        get { return mStageFiniteConfigs ?? (mStageFiniteConfigs = LoadTable<StageFiniteConfig>("StageFiniteConfig", row => row.stageID)); }
    }

    public Dictionary<int, StageFiniteMissionConfig> StageFiniteMissionConfigs
    {
        get { return mStageFiniteMissionConfigs ?? (mStageFiniteMissionConfigs = LoadTable<StageFiniteMissionConfig>("StageFiniteMissionConfig", row => row.stageID)); }
    }

    /// <summary>The endless-mode stages of the station.</summary>
    public Dictionary<int, StageMissionConfig> StageInfiniteMissionConfigs
    {
        get { return mStageInfiniteMissionConfigs ?? (mStageInfiniteMissionConfigs = LoadTable<StageMissionConfig>("StageMissionConfig", row => row.stageID)); }
    }

    /// <summary>The spawn events of each map solution, keyed by solution name.</summary>
    public Dictionary<string, MapBlockData> mapBlockData
    {
        get { return mMapBlockData ?? (mMapBlockData = LoadObject<Dictionary<string, MapBlockData>>("MapBlockData")); }
    }

    public SystemData systemData
    {
        get { return mSystemData ?? (mSystemData = LoadObject<SystemData>("SystemData")); }
    }

    /// <summary>
    /// Picks one of the open endless stages from the given stage on.
    /// </summary>
    public int GetRandomStage(int stage)
    {
        List<int> stages = new List<int>();
        foreach (KeyValuePair<int, StageMissionConfig> pair in StageInfiniteMissionConfigs)
        {
            if (pair.Key >= stage && !pair.Value.isLocked)
            {
                stages.Add(pair.Key);
            }
        }

        return stages[UnityEngine.Random.Range(0, stages.Count)];
    }

    public void ClearAllUIList()
    {
        // GameInfo holds no UI lists of its own, so there is nothing to clear.
    }

    public static List<T> LoadTable<T>(string table)
    {
        return LoadObject<List<T>>(table);
    }

    public static T LoadObject<T>(string table)
    {
        TextAsset asset = Resources.Load<TextAsset>("Data/" + table);
        return JsonMapper.ToObject<T>(asset.text);
    }

    private static Dictionary<int, T> LoadTable<T>(string table, Func<T, int> key)
    {
        Dictionary<int, T> rows = new Dictionary<int, T>();
        foreach (T row in LoadTable<T>(table))
        {
            rows.Add(key(row), row);
        }

        return rows;
    }

    private static Dictionary<int, int> ReadRewards(string text)
    {
        Dictionary<int, int> rewards = new Dictionary<int, int>();
        foreach (string pair in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = pair.Split(':');
            rewards.Add(int.Parse(parts[0]), int.Parse(parts[1]));
        }

        return rewards;
    }
}
