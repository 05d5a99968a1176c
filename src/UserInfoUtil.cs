using System;
using System.Collections.Generic;

/// <summary>
/// Operations on the current profile, GameDataMng.UserInfo, and its saving. Item ids: 1 gold,
/// 2 diamond, 3 energy, 4 crystal ball, 100 + a SkillEnum a held skill item.
/// </summary>
public static class UserInfoUtil
{
    /// <summary>
    /// Writes the profile to its account's file, then runs onSaved.
    /// </summary>
    public static void Save(Action onSaved = null)
    {
        UserInfo user = GameDataMng.UserInfo;
        GameSaveLoadMng.saveStringToFile(Utility.GetAccountPath(user.Account), user, false);
        if (onSaved != null)
        {
            onSaved();
        }
    }

    public static void AddItem(int itemId, int amount)
    {
        UserInfo user = GameDataMng.UserInfo;
        switch (itemId)
        {
            case (int)ItemTypeEnum.ITEMSTYPE_GOLD:
                user.Gold += amount;
                break;
            case (int)ItemTypeEnum.ITEMSTYPE_DIAMOND:
                user.Diamond += amount;
                break;
            case (int)ItemTypeEnum.ITEMSTYPE_ENERGY:
                user.AddtionalEnergy += amount;
                break;
            case 4:
                user.CrystalBall += amount;
                break;
            default:
                if (itemId >= 100 && itemId < 1000)
                {
                    AddBuyingItem(itemId - 100, amount);
                }
                break;
        }
    }

    public static void AddReward(BagReward reward)
    {
        foreach (KeyValuePair<int, int> item in reward.items)
        {
            AddItem(item.Key, item.Value);
        }
    }

    /// <summary>
    /// Adds held skill items, counted under their SkillEnum.
    /// </summary>
    public static void AddBuyingItem(int itemId, int amount)
    {
        Dictionary<int, int> items = GameDataMng.UserInfo.userItems;
        int count;
        items.TryGetValue(itemId, out count);
        items[itemId] = count + amount;
    }

    public static int GetItemNum(SkillDB.SkillEnum item)
    {
        int count;
        GameDataMng.UserInfo.userItems.TryGetValue((int)item, out count);
        return count;
    }

    public static void UseItem(SkillDB.SkillEnum item)
    {
        int count = GetItemNum(item);
        if (count > 0)
        {
            GameDataMng.UserInfo.userItems[(int)item] = count - 1;
        }
    }

    public static void AddGold(int amount)
    {
        GameDataMng.UserInfo.Gold += amount;
    }

    public static void UseGold(int amount)
    {
        GameDataMng.UserInfo.Gold -= amount;
    }

    public static void UseDiamond(int amount)
    {
        GameDataMng.UserInfo.Diamond -= amount;
    }

    public static void UseCrystalBall(int amount)
    {
        GameDataMng.UserInfo.CrystalBall -= amount;
    }

    public static void UseEnergy()
    {
        EnergyHelper.UseEnergy();
    }

    public static RoleInfo GetOneRoleInfo(int roleId)
    {
        return GameDataMng.UserInfo.userRoles[roleId];
    }

    public static PlayerData GetRoleSelected()
    {
        return GetOneRoleInfo(GameDataMng.UserInfo.RoleSelected).baseData();
    }

    public static void SelectRole(int roleId)
    {
        GameDataMng.UserInfo.RoleSelected = roleId;
    }

    /// <summary>
    /// Makes the role the player's.
    /// </summary>
    public static void AddCharacter(RoleInfo roleInfo)
    {
        roleInfo.UnLock();
        GameDataMng.UserInfo.userRoles[roleInfo.ID] = roleInfo;
    }

    /// <summary>
    /// The owned weapon with that id, or null.
    /// </summary>
    public static WeaponInfo GetWeapon(int weaponId)
    {
        WeaponInfo weapon;
        GameDataMng.UserInfo.userWeapons.TryGetValue(weaponId, out weapon);
        return weapon;
    }

    /// <summary>
    /// Adds the weapon unless one with its id is owned already.
    /// </summary>
    public static void AddWeapon(WeaponInfo weaponInfo)
    {
        if (!GameDataMng.UserInfo.userWeapons.ContainsKey(weaponInfo.ID))
        {
            GameDataMng.UserInfo.userWeapons.Add(weaponInfo.ID, weaponInfo);
        }
    }

    public static WeaponInfo GetCurrentWeapon()
    {
        return GetWeapon(GameDataMng.UserInfo.MainWeapon);
    }

    /// <summary>
    /// The weapons taken into a run: the main weapon, the selected role's heavy weapon, then the
    /// owned skill weapons that are no role's heavy weapon.
    /// </summary>
    public static WeaponInfo[] GetMainAndOtherWeapon()
    {
        List<WeaponInfo> weapons = new List<WeaponInfo>();
        weapons.Add(GetCurrentWeapon());
        weapons.Add(GetWeapon(GetRoleSelected().weaponId));

        List<int> heavyWeapons = new List<int>();
        foreach (KeyValuePair<int, PlayerData> role in GameDataMng.GameInfo.shootData)
        {
            heavyWeapons.Add(role.Value.weaponId);
        }
        foreach (KeyValuePair<int, WeaponInfo> weapon in GameDataMng.UserInfo.userWeapons)
        {
            if (weapon.Value.GetBaseData().isSkillUsed && !heavyWeapons.Contains(weapon.Key))
            {
                weapons.Add(weapon.Value);
            }
        }
        return weapons.ToArray();
    }

    public static StageMissionInfo GetStageMissionInfo(int stageId)
    {
        return GameDataMng.UserInfo.StageMission[stageId];
    }

    public static StageFiniteMissionConfig GetStageFiniteMissionConfig(int stageId)
    {
        return GameDataMng.GameInfo.StageFiniteMissionConfigs[stageId];
    }

    public static bool IsStageFirstRewarded(int stageId)
    {
        return GetStageMissionInfo(stageId).firstRewarded;
    }

    public static void SetStageFirstReward(int stageId)
    {
        GetStageMissionInfo(stageId).firstRewarded = true;
    }

    /// <summary>
    /// Records the sign-in card taken today; after the seventh the cycle starts again (0). Today's
    /// reward is then taken until the next day's ActivityRecord.ResetRecord.
    /// </summary>
    public static void SignIn(int day)
    {
        GameDataMng.UserInfo.SignInDays = day % 7;
        GameDataMng.UserInfo.activityRecordInfo.isRewardToday = true;
    }

    /// <summary>
    /// Keeps the longest distance run.
    /// </summary>
    public static void SetMileages(int mileage)
    {
        if (mileage > GameDataMng.UserInfo.Mileages)
        {
            GameDataMng.UserInfo.Mileages = mileage;
        }
    }
}
