using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers: the profile's file, random names and icons, calendar checks, the reward draw and the
/// diamond check before a purchase. Random choices go through UnityEngine.Random.
/// </summary>
public static class Utility
{
    static readonly string[] IconNames = { "icon_boy1", "icon_boy2", "icon_boy3", "icon_girl1", "icon_girl2" };

    /// <summary>
    /// The profile file of an account, under Application.persistentDataPath; the account is
    /// escaped as in a URL so that any name gives a plain file name.
    /// </summary>
    public static string GetAccountPath(string account)
    {
        return "user_" + Uri.EscapeDataString(account) + ".json";
    }

    /// <summary>
    /// Each row holds the choices for one part of the name; the name joins one random choice of
    /// every row, in order.
    /// </summary>
    public static string GetRandomName(List<List<string>> names)
    {
        string name = string.Empty;
        foreach (List<string> part in names)
        {
            name += part[UnityEngine.Random.Range(0, part.Count)];
        }
        return name;
    }

    public static string GetRandomIconName()
    {
        return IconNames[UnityEngine.Random.Range(0, IconNames.Length)];
    }

    /// <summary>
    /// Draws one entry of the draw table by its weight: sets itemId and returns the amount.
    /// </summary>
    public static int Draw(int drawTableId, ref int itemId)
    {
        DrawConfig table = GameDataMng.GameInfo.DrawConfigs[drawTableId];
        int total = 0;
        foreach (int weight in table.weights)
        {
            total += weight;
        }

        int roll = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < table.weights.Count; i++)
        {
            roll -= table.weights[i];
            if (roll < 0)
            {
                itemId = table.itemIds[i];
                return table.itemNums[i];
            }
        }
        return 0;
    }

    /// <summary>
    /// How much the selected role's level raises the damage of the skill weapons: its heavy weapon's
    /// damage at that level (growing from damage at level 1 by (damageMax - damage) / max level a
    /// level, as the role screen shows it) over the damage at level 1.
    /// </summary>
    public static float HarmRate()
    {
        RoleInfo role = UserInfoUtil.GetOneRoleInfo(GameDataMng.UserInfo.RoleSelected);
        WeaponData weapon = GameRuntimeData.GetWeaponData(role.baseData().weaponId);
        float gap = (weapon.damageMax - weapon.damage) / role.GetMaxLevel();
        return (weapon.damage + (role.Level - 1) * gap) / weapon.damage;
    }

    /// <summary>
    /// Runs onEnough when the player holds the price in diamonds; otherwise the message box offers
    /// the diamond page of the charge screen.
    /// </summary>
    public static void CheckDiamond(GameObject parent, int price, Action onEnough)
    {
        if (GameDataMng.UserInfo.Diamond >= price)
        {
            onEnough();
            return;
        }

        UIMessageBox.Create(parent, new MessageBoxData("钻石不足，是否去购买钻石？"), (int n) =>
        {
            if (n == 1)
            {
                UIStateManager.share.ToStateCharge(2);
            }
        });
    }

    static DateTime Now()
    {
        return DateTimeOffset.FromUnixTimeSeconds(ServerTime.CurrentSecond).LocalDateTime;
    }

    public static int GetDaysOfNowMonth()
    {
        DateTime now = Now();
        return DateTime.DaysInMonth(now.Year, now.Month);
    }

    /// <summary>
    /// True when the last login was in an earlier month.
    /// </summary>
    public static bool IsFirstLandThisMonth()
    {
        DateTime now = Now();
        DateTime last = DateTimeOffset.FromUnixTimeSeconds(GameDataMng.UserInfo.LastLoginTime).LocalDateTime;
        return last.Year != now.Year || last.Month != now.Month;
    }

    /// <summary>
    /// A new version comes out on the first day of every month.
    /// </summary>
    public static TimeSpan GetTimeToNextVersion()
    {
        DateTime now = Now();
        DateTime next = new DateTime(now.Year, now.Month, 1).AddMonths(1);
        return next - now;
    }

    /// <summary>
    /// The free energy is given at lunch, 12:00 to 14:00, and at dinner, 18:00 to 20:00.
    /// </summary>
    public static bool IsRewardPowerTime1()
    {
        int hour = Now().Hour;
        return hour >= 12 && hour < 14;
    }

    public static bool IsRewardPowerTime2()
    {
        int hour = Now().Hour;
        return hour >= 18 && hour < 20;
    }
}
