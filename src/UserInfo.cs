/*
 * Holds one player's saved profile, plus a per-weapon view that prices and scales weapons. A
 * UserInfo is either read back by Load or built by the account constructor. The constructor seeds
 * roles, stages, rewards, activities, skates, costumes and a starting diamond grant from the
 * tables in GameDataMng.GameInfo. ClearAllData empties the profile, and the Set methods rebuild
 * single tables from the same data, several of them through GameDataMng.UserInfo rather than the
 * instance they are called on. WeaponInfo resolves its config and base data lazily and derives
 * damage, ammo and rate linearly between its base and maximum levels.
 */
using System.Collections.Generic;
using Sirius.Protocol;
using Thrift.Protocol;
using UnityEngine;
using System;

/// <summary>
/// Each tagged member has a distinct TDataMember number, and the numbering has gaps such as 12, 23
/// and 34 to 38.
/// </summary>
public class UserInfo
{
    [TDataMember(1)]
    public string SUserId;
    
    [TDataMember(2)]
    public string Account;

    [TDataMember(3)]
    public string IconName = string.Empty;

    [TDataMember(4)]
    public string NickName = string.Empty;

    [TDataMember(5)]
    public int Level = 1;

    [TDataMember(6)]
    public int Exp;

    [TDataMember(7)]
    public int Gold = 5000;
    /// <summary>
    /// Diamond, CrystalBall and CommonFragment are stored XOR-masked in these fields. Each field
    /// starts equal to its own mask, so all three read 0 on a new object.
    /// </summary>
    private int diamond_sec = 73;
    private int crystalBall_sec = 38;
    private int commonFragment_sec = 66;
    
    
    [TDataMember(8)]
    public int Diamond
    {
        get
        {
            // The getter unmasks with the same constant the setter used and clamps at 0, unlike
            // the other two masked counters. For example, after Diamond = 120 the field holds 49,
            // and 49 ^ 73 gives back 120.
            int realValue = this.diamond_sec ^ 73;
            return Math.Max(0, realValue);
        }
        set
        {
            diamond_sec = value ^ 73;
        }
    }

    [TDataMember(9)]
    public int CrystalBall
    {
        get
        {
            // There is no clamp here, so a negative value that was set is read back negative.
            return this.crystalBall_sec ^ 38;
        }
        set
        {
            crystalBall_sec = value ^ 38;
        }
    }

    [TDataMember(10)]
    public int CommonFragment
    {
        get
        {
            return this.commonFragment_sec ^ 66;
        }
        set
        {
            commonFragment_sec = value ^ 66;
        }
    }

    [TDataMember(11)]
    public List<RankInfo> rankInfos = new List<RankInfo>(5);
    public SRankItem GetRank(Leaderboard t)
    {
        // Leaderboard value 1 maps to slot 0. Any value whose slot lies past the list makes the
        // indexer throw, and after ClearAllData empties the list that includes every value. The
        // display name is taken from Account, not NickName.
        int index = (int)t - 1;

        return new SRankItem()
        {
            Uid = SUserId,
            IconName = IconName,
            DispName = Account,
            Rank = rankInfos[index].Rank,
            Score = rankInfos[index].ScoreHistory
        };
    }

    [TDataMember(13)]
    public int LastEnergyTime { get; set; }

    [TDataMember(14)]
    public int LastLoginTime;

    [TDataMember(15)]
    public int SignInDays;

    [TDataMember(16)]
    public int AddtionalEnergy;

    [TDataMember(17)]
    public Dictionary<int, WeaponInfo> userWeapons = new Dictionary<int, WeaponInfo>();

    [TDataMember(18)]
    public int MainWeapon;

    [TDataMember(19)]
    public int SubWeapon;

    [TDataMember(20)]
    public Dictionary<int, int> userItems = new Dictionary<int, int>();

    [TDataMember(21)]
    public int RoleSelected;

    [TDataMember(22)]
    public Dictionary<int, RoleInfo> userRoles = new Dictionary<int, RoleInfo>();

    [TDataMember(24)]
    public Dictionary<int, int> missionList = new Dictionary<int, int>();

    [TDataMember(25)]
    public Dictionary<int, bool> checkMissionList = new Dictionary<int, bool>();
    [TDataMember(26)]
    public int missionFinishNumber = 0;

    [TDataMember(27)]
    public Dictionary<int, LoginInfo> loginInfos = new Dictionary<int, LoginInfo>();

    [TDataMember(28)]
    public Dictionary<int, Guide> guideInfo = new Dictionary<int, Guide>();

    [TDataMember(29)]
    public int Mileages = 0;

    [TDataMember(30)]
    public Dictionary<int, string> MileageList = new Dictionary<int, string>();      //里程活动DataList

    [TDataMember(31)]
    public int StageIdSelected = 1;
    
    [TDataMember(32)]
    public Dictionary<int, StageMissionInfo> StageMission = new Dictionary<int, StageMissionInfo>();
    
    [TDataMember(33)]
    public StageModeType StageMode = StageModeType.Infinite;
    
    [TDataMember(39)]
    public Dictionary<int, bool> costumeList = new Dictionary<int, bool>();

    [TDataMember(40)]
    public Dictionary<int, int> propList = new Dictionary<int, int>();

    [TDataMember(41)]
    public SkillDB.SkillEnum randomSkillID = SkillDB.SkillEnum.Skill_Invalid;

    [TDataMember(42)]
    public List<int> costumeSelectList = new List<int>();

    [TDataMember(43)]
    public bool hasDecorationComposed = false;
    /// <summary>
    /// The default 1000 matches the first entry the constructor puts in costumeSelectList.
    /// </summary>
    [TDataMember(44)]
    public int currentSelectCostume = 1000;

    [TDataMember(45)]
    public int normalTreasureTimes = 0;
    [TDataMember(46)]
    public int treasureInGame = 0;

    [TDataMember(50)]
    public int firstPayFlag = 0;

    [TDataMember(52)]
    public bool BoughtAwesome = false;

    [TDataMember(53)]
    public bool finishGuide = false;

    [TDataMember(54)]
    public int actionTypeNum = 0;

    [TDataMember(55)]
    public int actionEndTime = 0;

    [TDataMember(59)]
    public bool isChangeScore = false;

    [TDataMember(60)]
    public bool isRankCommit = true;

    [TDataMember(61)]
    public int registerTime = 0;

    [TDataMember(62)]
    public Dictionary<int, HappyTimeInfo> happyMissionList = new Dictionary<int, HappyTimeInfo>();

    [TDataMember(63)]
    public ActivityRecord activityRecordInfo = new ActivityRecord();
    [TDataMember(64)]
    public Dictionary<int, ActivityInfo> activityMissionList = new Dictionary<int, ActivityInfo>();        //活动任务及礼包
    [TDataMember(66)]
    public Dictionary<int, StarRewardInfo> starRewardInfo = new Dictionary<int, StarRewardInfo>();
    [TDataMember(67)]
    public Dictionary<int, StageCompleteInfo> stageCompleteInfo = new Dictionary<int, StageCompleteInfo>();
    [TDataMember(68)]
    public int stageMapFinite = 1;
    [TDataMember(70)]
    public int mainMissionStep = 0;
    [TDataMember(71)]
    public bool isRewardActive = false;
    [TDataMember(74)]
    public bool finishComic = true;
    [TDataMember(75)]
    public int SingleStageMileage;

    [TDataMember(76)]
    public int currentSkate = 1;
    [TDataMember(77)]
    public Dictionary<int,SkateInfo> SkateInfos = new Dictionary<int, SkateInfo>();
    /// <summary>
    /// These two flags carry no TDataMember tag, unlike every field above them.
    /// </summary>
    public int freeFlyingFlag = 1;
    public int freeMotorFlag = 1;

    public UserInfo()
    {
    }

    /// <summary>
    /// Seeds a new profile from the GameInfo tables in a fixed order. SetSkateInfos is called while
    /// SkateInfos is still empty, so its Add calls do not meet existing keys.
    /// </summary>
    public UserInfo(string account)
    {
        Account = account;
        // A GUID is 16 bytes, which gives 24 base64 characters ending in "=="; trimming leaves a
        // 22-character ID.
        SUserId = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=');
        registerTime = ServerTime.CurrentSecond;

        // 添加初始武器
        AddWeapon(WeaponInfo.Create(0));

        // AddWeapon ignores duplicate IDs, so a skill weapon with ID 0 does not collide with the
        // starting weapon added just above.
        foreach (WeaponData data in GameDataMng.GameInfo.weaponData)
        {
            if (data.isSkillUsed == true)
            {
                AddWeapon(WeaponInfo.Create(data.id));
            }
        }

        // This replaces the capacity-5 list from the field initializer with exactly three entries.
        rankInfos = new List<RankInfo>()
            {
                new RankInfo(),
                new RankInfo(),
                new RankInfo()
            };

        // RoleSelected ends up as the last unlocked role met in shootData's enumeration order.
        // Unlocked roles start at level 1 and locked ones at level 0.
        foreach (var role in GameDataMng.GameInfo.shootData)
        {
            var data = role.Value;

            var info = new RoleInfo() { ID = data.id, Level = 0, IsLock = data.locked ? 1 : 0 };
            info.UpgradeItem = info.GetUpgradeConfig().BaseItem;
            info.UpgradePrice = info.GetUpgradeConfig().BasePrice;
            info.UpgradeScoreAdd = info.GetUpgradeConfig().BaseScoreAdd;

            if(info.IsUnLock())
            {
                RoleSelected = data.id;
                info.Level++;
            }

            userRoles.Add(info.ID, info);
        }

        foreach (var stage in GameDataMng.GameInfo.StageFiniteConfigs)
        {
            // Only stage key 1 gets locked = 1; every other stage keeps the StageMissionInfo
            // default.
            if (stage.Key == 1)
            {
                StageMission.Add(stage.Key, new StageMissionInfo(){stageId = stage.Key,locked = 1});
            }
            else
            {
                StageMission.Add(stage.Key, new StageMissionInfo(){stageId = stage.Key});
            }
            
        }

        //添加欢乐礼包
        foreach (var item in GameDataMng.GameInfo.happyTimeData)
        {
            happyMissionList.Add(item.Key, new HappyTimeInfo(){ID = item.Key});
        }

        foreach (var item in GameDataMng.GameInfo.starFiniteConfig)
        {
            starRewardInfo.Add(item.Key, new StarRewardInfo(){rewardID = item.Key});
        }

        foreach (var item in GameDataMng.GameInfo.stageCompleteReward)
        {
            stageCompleteInfo.Add(item.Key, new StageCompleteInfo(){targetStage = item.Key});
        }
        // An activity is expanded only when its key equals the next expected number, so keys must
        // be met in the order 1, 2, 3. For an enumeration order of 1, 3, 2, the loop takes 1,
        // skips 3, then takes 2.
        int activityType = 1;
        //活动礼包数据填充
        foreach (var item in GameDataMng.GameInfo.ActivityConfigs)
        {
            if (item.Key == activityType)
            {
                // The loop runs Count + 1 times. Step 0 is keyed by keyIDOrig, and step i by
                // StageConfigs[i - 1].keyIDFollow. Duplicate keys throw on Add.
                for (int i = 0; i < item.Value.StageConfigs.Count + 1; i++)
                {
                    ActivityInfo newActivityInfo = new ActivityInfo(item.Key, i);
                    if (i == 0)
                    {
                        activityMissionList.Add(item.Value.keyIDOrig, newActivityInfo);
                    }
                    else
                    {
                        activityMissionList.Add(item.Value.StageConfigs[i - 1].keyIDFollow, newActivityInfo);
                    }
                }
                activityType += 1;
            }
        }

        //滑板
        SetSkateInfos();

        //皮肤
        foreach (var costume in GameDataMng.GameInfo.CostumeConfigs)
        {
            costumeList.Add(costume.Value.id, costume.Value.islocked);

        }
        // Adds one entry per role: with three roles this gives 1000, 2000 and 3000.
        for (int i = 0; i < GameDataMng.GameInfo.shootData.Count; i++)
        {
            costumeSelectList.Add((i + 1) * 1000);
        }
        currentSelectCostume = 1000;

        // Diamond reads 0 at this point, so this leaves it at 120, and OnReward receives that
        // balance.
        Diamond += 120;
        TalkingDataHelper.OnReward(Diamond, "初始奖励");
        loginInfos.Clear();

        // Creates seven login entries, for days 1 through 7.
        for (int index = 1; index < 8; index++)
        {
            loginInfos.Add(index, new LoginInfo() { Day = index });
        }
    }

    /// <summary>
    /// Keeps the first WeaponInfo seen for an ID and drops later ones instead of throwing on Add.
    /// </summary>
    private void AddWeapon(WeaponInfo weaponInfo)
    {
        if (userWeapons.ContainsKey(weaponInfo.ID))
        {
            return;
        }

        userWeapons.Add(weaponInfo.ID, weaponInfo);
    }

    /// <summary>
    /// Resets the counters and empties the collections without reseeding them. SUserId, Account,
    /// NickName, IconName, Level and Exp keep their values. The Set methods rebuild several tables
    /// afterwards, but GetRank fails until rankInfos is filled again.
    /// </summary>
    public void ClearAllData()
    {
        Gold = 0;
        Diamond = 0;
        CrystalBall = 0;
        CommonFragment = 0;
        LastEnergyTime = 0;
        AddtionalEnergy = 0;
        LastLoginTime = 0;
        MainWeapon = 0;
        SubWeapon = 0;
        RoleSelected = 0;
        missionFinishNumber = 0;
        Mileages = 0;
        StageIdSelected = 1;
        StageMode = StageModeType.Infinite;
        randomSkillID = SkillDB.SkillEnum.Skill_Invalid;
        hasDecorationComposed = false;
        currentSelectCostume = 1000;
        normalTreasureTimes = 0;
        treasureInGame = 0;
        firstPayFlag = 0;

        finishGuide = false;
        isChangeScore = false;
        isRankCommit = true;
        registerTime = 0;

        activityRecordInfo = new ActivityRecord();
        stageMapFinite = 1;

        mainMissionStep = 0;
        isRewardActive = false;
        // Sets finishComic to false, whereas the field initializer sets it to true.
        finishComic = false;
        SingleStageMileage = 0;
        rankInfos.Clear();
        userWeapons.Clear();
        userItems.Clear();
        userRoles.Clear();
        missionList.Clear();
        checkMissionList.Clear();
        loginInfos.Clear();
        guideInfo.Clear();
        MileageList.Clear();
        StageMission.Clear();
        costumeList.Clear();
        propList.Clear();
        costumeSelectList.Clear();
        happyMissionList.Clear();
        activityMissionList.Clear();
        starRewardInfo.Clear();
        stageCompleteInfo.Clear();
        SkateInfos.Clear();
    }

    /// <summary>
    /// Rebuilds roles and costume selections the same way the account constructor does. Both are
    /// cleared first, so repeated calls do not hit duplicate keys.
    /// </summary>
    public void SetRole()
    {
        userRoles.Clear();
        foreach (var role in GameDataMng.GameInfo.shootData)
        {
            var data = role.Value;

            var info = new RoleInfo() { ID = data.id, Level = 0, IsLock = data.locked ? 1 : 0 };
            info.UpgradeItem = info.GetUpgradeConfig().BaseItem;
            info.UpgradePrice = info.GetUpgradeConfig().BasePrice;
            info.UpgradeScoreAdd = info.GetUpgradeConfig().BaseScoreAdd;

            if (info.IsUnLock())
            {
                RoleSelected = data.id;
                info.Level++;
            }
            userRoles.Add(info.ID, info);
        }

        costumeSelectList.Clear();
        for (int i = 0; i < GameDataMng.GameInfo.shootData.Count; i++)
        {
            costumeSelectList.Add((i + 1) * 1000);
        }
    }
    /// <summary>
    /// Works on GameDataMng.UserInfo, not on this instance, so it only changes this object when
    /// this is that shared instance. Both maps are cleared before being refilled from the config
    /// keys.
    /// </summary>
    public void SetHappyMissionList()
    {
        GameDataMng.UserInfo.happyMissionList.Clear();
        foreach (var item in GameDataMng.GameInfo.happyTimeData)
        {
            GameDataMng.UserInfo.happyMissionList.Add(item.Key, new HappyTimeInfo() { ID = item.Key });
        }
        GameDataMng.UserInfo.starRewardInfo.Clear();
        foreach (var item in GameDataMng.GameInfo.starFiniteConfig)
        {
            GameDataMng.UserInfo.starRewardInfo.Add(item.Key, new StarRewardInfo() { rewardID = item.Key });
        }
    }
    /// <summary>
    /// This also targets GameDataMng.UserInfo. The two log lines report the config count and the
    /// resulting entry count, which should match.
    /// </summary>
    public void SetStageCompleteInfo()
    {
        GameDataMng.UserInfo.stageCompleteInfo.Clear();
        MyDebug.Log("stageCompleteReward : " + GameDataMng.GameInfo.stageCompleteReward.Count);
        foreach (var item in GameDataMng.GameInfo.stageCompleteReward)
        {
            GameDataMng.UserInfo.stageCompleteInfo.Add(item.Key, new StageCompleteInfo() { targetStage = item.Key });
        }
        MyDebug.Log("stageCompleteInfo : " + GameDataMng.UserInfo.stageCompleteInfo.Count);
    }

    /// <summary>
    /// Targets GameDataMng.UserInfo and uses the same ordered-key expansion as the constructor.
    /// Each matched activity adds its StageConfigs count plus one entries.
    /// </summary>
    public void SetActivityMissionList()
    {
        int activityType = 1;
        //活动礼包数据填充
        GameDataMng.UserInfo.activityMissionList.Clear();
        foreach (var item in GameDataMng.GameInfo.ActivityConfigs)
        {
            if (item.Key == activityType)
            {
                for (int i = 0; i < item.Value.StageConfigs.Count + 1; i++)
                {
                    ActivityInfo newActivityInfo = new ActivityInfo(item.Key, i);
                    if (i == 0)
                    {
                        GameDataMng.UserInfo.activityMissionList.Add(item.Value.keyIDOrig, newActivityInfo);
                    }
                    else
                    {
                        GameDataMng.UserInfo.activityMissionList.Add(item.Value.StageConfigs[i - 1].keyIDFollow, newActivityInfo);
                    }
                }
                activityType += 1;
            }
        }
    }

    /// <summary>
    /// Targets GameDataMng.UserInfo and copies each costume's islocked flag, keyed by costume id.
    /// </summary>
    public void SetCostumeList()
    {
        GameDataMng.UserInfo.costumeList.Clear();
        foreach (var costume in GameDataMng.GameInfo.CostumeConfigs)
        {
            GameDataMng.UserInfo.costumeList.Add(costume.Value.id, costume.Value.islocked);
        }
    }

    /// <summary>
    /// Unlike the neighbouring Set methods, this one rebuilds this instance's StageMission.
    /// </summary>
    public void SetStageMission()
    {
        StageMission.Clear();
        foreach (var stage in GameDataMng.GameInfo.StageFiniteConfigs)
        {
            if (stage.Key == 1)
            {
                StageMission.Add(stage.Key, new StageMissionInfo() { stageId = stage.Key, locked = 1 });
            }
            else
            {
                StageMission.Add(stage.Key, new StageMissionInfo() { stageId = stage.Key });
            }

        }
    }

    /// <summary>
    /// Does not clear SkateInfos first, so it expects an empty map, as in the constructor or after
    /// ClearAllData. Any existing key makes Add throw.
    /// </summary>
    public void SetSkateInfos()
    {
        foreach (var skate in GameDataMng.GameInfo.skateData)
        {
            SkateInfo newInfo = SkateInfo.CreateSkate(skate.Key);
            // Every skate except key 1 is set to its maximum level, with its unlock state left as
            // CreateSkate made it. Skate 1 is unlocked at level 1.
            newInfo.level = newInfo.GetMaxLevel();
            if (skate.Key == 1)
            {
                newInfo.isUnlock = true;
                newInfo.level = 1;
            }

            SkateInfos.Add(skate.Key, newInfo);
        }
    }

    public static UserInfo Load(string account)
    {
        // Falls back to a freshly seeded profile for the account when the loader returns null.
        return GameSaveLoadMng.loadStringFromFile<UserInfo>(Utility.GetAccountPath(account), false) ?? (new UserInfo(account));
    }

    public void Reset()
    {
        // Only Account is cleared; every other member keeps its value.
        Account = string.Empty;
    }

    public override string ToString()
    {
        // Serializes the whole object through LitJson's JsonMapper.
        return LitJson.JsonMapper.ToJson(this);
    }
}


public class Guide
{
    [TDataMember(1)]
    public int id;

    [TDataMember(2)]
    public int num;

    [TDataMember(3)]
    public int start;     // 开始次数

    [TDataMember(4)]
    public int success;

    public Guide()
    { }

    public override string ToString()
    {
        // Starts as null, and string concatenation treats null as empty. So id 2, num 5, start 1,
        // success 0 yield "2,5,1,0," with a trailing comma.
        string s = null;

        s += id + ",";
        s += num + ",";
        s += start + ",";
        s += success + ",";

        return s;
    }
}

public class ActivityRecord
{
    [TDataMember(1)]
    public int useEnergy;
    [TDataMember(2)]
    public int totalityChargeDiamond;
    [TDataMember(3)]
    public int drawByDiamondTimes;
    [TDataMember(4)]
    public int signDays;
    [TDataMember(5)]
    public bool isFirstRecharge;
    [TDataMember(6)]
    public int totalityLandDays;
    /// <summary>
    /// Starts at 2, and ResetRecord restores it to 2.
    /// </summary>
    [TDataMember(7)]
    public int getPowerTimes = 2;
    [TDataMember(8)]
    public bool isRewardToday;
    public ActivityRecord()
    {
    }
    /// <summary>
    /// On each call, increments both day counters, clears the today flag and energy use, and
    /// refills getPowerTimes.
    /// </summary>
    public void ResetRecord()
    {
        totalityLandDays += 1;
        signDays += 1;
        isRewardToday = false;
        useEnergy = 0;
        getPowerTimes = 2;
    }
}
/// <summary>
/// Wraps a weapon ID and level. Config, base data and next stage are resolved on demand and cached
/// in the private fields.
/// </summary>
public class WeaponInfo
{
    [TDataMember(1)]
    public int ID;
    private int mLevel;

    [TDataMember(2)]
    public int Level
    {
        get
        {
            return mLevel;
        }
        set
        {
            // Clearing the cached stage makes GetNextStage recompute it for the new level.
            mNextStage = null;
            mLevel = value;
        }
    }

    private WeaponUpgradeConfig mUpgradeConfig;
    private WeaponData mBaseData;
    private WeaponUpgradeStage mNextStage;

    public WeaponInfo()
    {
    }

    public static WeaponInfo Create(int id)
    {
        var info = new WeaponInfo() { ID = id };
        // Writes the field directly, so a new weapon starts at its configured base level, or at 0
        // without a config.
        info.mLevel = info.GetBaseLevel();
        return info;
    }

    private float damageGrowth
    {
        // Each growth is the spread between the base and max stat divided by the level span. For
        // example, damage 10, damageMax 30, base level 1 and max level 5 give a step of 20 / 4 =
        // 5.
        get { return (GetBaseData().damageMax - GetBaseData().damage) / (GetMaxLevel() - GetBaseLevel()); }
    }

    private float rateGrowth
    {
        get { return (GetBaseData().frequencyMax - GetBaseData().frequency) / (GetMaxLevel() - GetBaseLevel()); }
    }

    private float volumeGrowth
    {
        get { return (GetBaseData().ammoMax - GetBaseData().ammo) / (GetMaxLevel() - GetBaseLevel()); }
    }

    private WeaponUpgradeConfig GetUpgradeConfig()
    {
        if (mUpgradeConfig == null)
        {
            // When the table lacks the ID, TryGetValue leaves the field null. The lookup then
            // repeats on every call, and callers fall back to zero values.
            GameDataMng.GameInfo.WeaponUpgradeConfigs.TryGetValue(ID, out mUpgradeConfig);
        }
        return mUpgradeConfig;
    }

    public WeaponData GetBaseData()
    {
        // Linear search through weaponData, cached once found. The result stays null if no entry
        // has this ID.
        if (mBaseData == null)
        {
            for (int i = 0; i < GameDataMng.GameInfo.weaponData.Count; i++)
            {
                if (GameDataMng.GameInfo.weaponData[i].id == ID)
                {
                    mBaseData = GameDataMng.GameInfo.weaponData[i];
                    break;
                }
            }
        }

        return mBaseData;
    }

    public bool GetUpgradePrice(out int item, out int price)
    {
        if (GetUpgradeConfig() != null)
        {
            // Asks for the price of the next level, Level + 1.
            return GetUpgradeConfig().GetPrice(Level + 1, out item, out price);
        }
        else
        {
            item = -1;
            price = 0;
            return false;
        }
    }

    public WeaponUpgradeStage GetNextStage()
    {
        // Caches the stage for Level + 1 until the Level setter clears it. Unlike the accessors
        // below, it does not check for a missing config.
        return mNextStage ?? (mNextStage = GetUpgradeConfig().GetCurStage(Level + 1));
    }

    public int GetBaseLevel()
    {
        if (GetUpgradeConfig() != null)
        {
            return GetUpgradeConfig().BaseLevel;
        }

        return 0;
    }

    public int GetMaxLevel()
    {
        if (GetUpgradeConfig() != null)
        {
            return GetUpgradeConfig().MaxLevel;
        }

        return 0;
    }

    public bool IsMaxLevel()
    {
        // Without a config the maximum is 0, so any level of 0 or more counts as maximum.
        return Level >= GetMaxLevel();
    }

    public int GetCostMax()
    {
        if (GetUpgradeConfig() != null)
        {
            return GetUpgradeConfig().MaxCost;
        }

        return 0;
    }

    public int GetUnlockConditon()
    {
        return GetBaseData().unlockCondition;
    }

    public float GetDamage()
    {
        return GetDamage(Level);
    }

    public float GetVolume()
    {
        return GetVolume(Level);
    }

    public float GetRate()
    {
        return GetRate(Level);
    }

    public float GetDamage(int level)
    {
        // Above the base level, one growth step is added per level. With the numbers from
        // damageGrowth, level 3 gives 10 + 5 * 2 = 20.
        if (level <= GetBaseLevel())  //根据武器等级获得武器伤害，如果等级没有超过基础等级，则返回基础伤害
        {
            return GetBaseData().damage;
        }

        return GetBaseData().damage + damageGrowth * (level - GetBaseLevel());
    }

    public float GetVolume(int level)
    {
        if (level <= GetBaseLevel())
        {
            return GetBaseData().ammo;
        }

        return GetBaseData().ammo + volumeGrowth * (level - GetBaseLevel());
    }

    public float GetRate(int level)
    {
        if (level <= GetBaseLevel())
        {
            return GetBaseData().frequency;
        }

        return GetBaseData().frequency + rateGrowth * (level - GetBaseLevel());
    }

    public float GetMaxDamage()
    {
        return GetBaseData().damageMax;
    }

    public float GetMaxVolume()
    {
        return GetBaseData().ammoMax;
    }

    public float GetMaxAmmo()
    {
        // Returns the same ammoMax value as GetMaxVolume.
        return GetBaseData().ammoMax;
    }

    public float GetmaxRate()
    {
        return GetBaseData().frequencyMax;
    }

    public string GetImage()
    {
        return GetBaseData().picture;
    }

    public int GetBuyItem()
    {
        return GetBaseData().itemId;
    }

    public int GetBuyPrice(int actionType)
    {
        // The discounted price wins whenever it is positive. If discount2 is 80, GetBuyPrice(2)
        // returns 80, while an unmapped type such as 5 returns the base price.
        if (isDiscount(actionType))
        {
            return GetActionPrice(actionType);
        }
        else
        {
            return GetBaseData().price;
        }
    }

    public void AddOneLevel()
    {
        ++Level;
    }

    public void ToMaxLevel()
    {
        Level = GetMaxLevel();
    }

    public string GetPrefab()
    {
        return GetBaseData().prefab;
    }

    public int GetActionPrice(int actionType)
    {
        int price = 0;
        // Only action types 1 to 4 map to a discount column; any other value leaves the price at
        // 0.
        switch (actionType)
        {
            case 1:
                price = GetBaseData().discount1;
                break;
            case 2:
                price = GetBaseData().discount2;
                break;
            case 3:
                price = GetBaseData().discount3;
                break;
            case 4:
                price = GetBaseData().discount4;
                break;
            default:
                break;
        }
        return price;
    }

    public bool isDiscount(int actionType)
    {
        return GetActionPrice(actionType) > 0;
    }

    public bool Islocked()
    {
        // Checks the shared profile's weapon map, not anything stored on this object.
        return !GameDataMng.UserInfo.userWeapons.ContainsKey(ID);
    }

    public int GetWeaponType()
    {
        return GetBaseData().typeId;
    }

    public int GetSpecialEffectType()
    {
        return GetBaseData().specialAdditionType;
    }

    public float GetSpecialEffectStrength()
    {
        return GetBaseData().specialAdditionStrength;
    }

    public float GetScoreAddition()
    {
        // Scales from Level - 1 rather than from the base level. For example, scoreAddtion 10,
        // scoreAddPreLv 2 and Level 3 give 10 + 2 * 2 = 14.
        return GetBaseData().scoreAddtion + (Level - 1) * GetBaseData().scoreAddPreLv;
    }

    public float GetEnhanceDamage()
    {
        return GetBaseData().enhancedDamageBonus;
    }
    public float GetEnhanceTime()
    {
        return GetBaseData().enhancedTime;
    }
    public float GetEnhanceRange()
    {
        return GetBaseData().enhancedRange;
    }
    public string GetDamageEffect()
    {
        return GetBaseData().damageEffect;
    }
}
