/*
 * Drives the main menu through the Play helpers to check daily missions, the notice and sign-in,
 * the activity pages, free energy and mileage milestones. Each test logs in under a fresh name, so
 * no profile carries over from another test. It clicks through the UI, advances frames with
 * Engine.Run, and compares labels, sprites and active objects with the live UserInfo in
 * GameDataMng and with the copy Play.Saved reads back from disk. Progress is put straight into
 * GameRuntimeData or UserInfo fields rather than earned by playing runs. The static helpers at the
 * top set up the usual starting states: stopped at the notice, through to the home page, or a day
 * later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu's daily missions, notice, sign-in, activities and milestones.</summary>
public class MissionTests
{
    /// <summary>Logs in (on a new day the notice opens) and confirms the notice.</summary>
    static UserInfo ToSignIn(string name)
    {
        // Stopping at the notice leaves today's card untaken, so confirming opens the sign-in
        // panel for the test to inspect.
        Play.Login(name, true);
        Play.Click("ButtonConfirm");
        Engine.Run(0.2f);
        return GameDataMng.UserInfo;
    }

    /// <summary>A first entry of the day: the notice, today's sign-in and its reward, then the home page.</summary>
    static UserInfo Enter(string name)
    {
        Play.Login(name);
        return GameDataMng.UserInfo;
    }

    /// <summary>Makes the saved profile's last login a day older, so the next login starts a new day.</summary>
    static void DayPasses()
    {
        // 86400 seconds is one day; the change is saved because a later login starts the game
        // again.
        GameDataMng.UserInfo.LastLoginTime -= 86400;
        UserInfoUtil.Save();
    }

    static bool Active(string path)
    {
        return Play.Find(path) != null;
    }

    static string Sprite(string path)
    {
        // Throws when nothing is found or the object has no UISprite, so callers only ask for
        // objects they expect to be shown.
        return Play.Find(path).GetComponent<UISprite>().spriteName;
    }

    static void OpenActivities()
    {
        // The home page hides its activity button at start; this is the call its handler makes.
        UIStateManager.share.ToStateActivity();
        // 0.2 s of frames lets the activity page build before its titles are clicked.
        Engine.Run(0.2f);
    }

    /// <summary>
    /// A finished daily mission shows a claim button and raises the menu badge to one. Its first
    /// reward is paid once into the matching balance, it is marked claimed in the saved profile,
    /// and it no longer counts on the badge.
    /// </summary>
    [Fact]
    public void FinishedMissionIsClaimedOnceAndTheBadgeCountsIt()
    {
        UserInfo user = Enter(Play.NewName());
        Assert.Empty(user.missionList);     // the sign-in cleared the day's missions
        user.missionList.Add(1, 0);
        user.missionList.Add(99, 0);        // an id the table no longer has

        // Opening the page drops ids the table no longer holds and draws a replacement, so the
        // count stays at two with 99 gone.
        Play.Click("ButtonMission");
        Engine.Run(0.2f);
        Assert.Equal(2, user.missionList.Count);
        Assert.DoesNotContain(99, user.missionList.Keys);
        // The first listed mission is the one followed; its counter starts at zero, so there is no
        // claim button yet.
        MissionInfo mission = GameRuntimeData.allMissions[user.missionList.Keys.First()];
        Assert.Equal(mission.GetDesc(), Play.Label("MissionContent"));
        Assert.Equal("0/" + mission.GetTarget(), Play.Label("MissionTime"));
        Assert.Null(Play.Find("ButtonReward"));

        // A run counts towards it.
        GameRuntimeData.SetDailyMission(mission.GetCondition(), mission.GetTarget());
        Play.Click("Button - Return");
        Engine.Run(0.5f);
        // The badge counts finished missions not yet claimed.
        Assert.Equal("1", Play.Label("ButtonMission/LabelMessage"));

        Play.Click("ButtonMission");
        Engine.Run(0.2f);
        KeyValuePair<int, int> reward = mission.GetRewards().First();
        // The first reward's item decides which balance to watch: gold, diamonds, or otherwise the
        // additional energy. The same choice is made again after the click.
        int before = reward.Key == (int)ItemTypeEnum.ITEMSTYPE_GOLD ? user.Gold : reward.Key == (int)ItemTypeEnum.ITEMSTYPE_DIAMOND ? user.Diamond : user.AddtionalEnergy;
        Play.Click("ButtonReward");
        Engine.Run(0.2f);
        int after = reward.Key == (int)ItemTypeEnum.ITEMSTYPE_GOLD ? user.Gold : reward.Key == (int)ItemTypeEnum.ITEMSTYPE_DIAMOND ? user.Diamond : user.AddtionalEnergy;
        Assert.Equal(before + reward.Value, after);
        Assert.Equal("x" + reward.Value, Play.Label("mRoot/LabelNum"));
        Assert.Equal(user.Gold.ToString(), Play.Label("LabelGold"));
        // checkMissionList maps a finished mission to whether it was claimed: true after the
        // claim, false while it is only finished, as the progress test shows.
        Assert.True(Play.Saved().checkMissionList[mission.ID]);
        Assert.Null(Play.Find("ButtonReward"));

        // The reward popup is closed before leaving, so the menu redraws its badge with nothing
        // left to claim.
        Play.Click("buttonAll");
        Play.Click("Button - Return");
        Engine.Run(0.5f);
        Assert.False(Active("ButtonMission/Message"));
    }

    /// <summary>Missions are drawn and replaced from the ids the table holds, gaps and all, and no
    /// more than it holds.</summary>
    [Fact]
    public void MissionsComeFromTheTablesIdsAndNoMoreThanItHolds()
    {
        UserInfo user = Enter(Play.NewName());
        // Each call opens and leaves the mission page once, which is when the list is checked
        // against the table, and returns the ids sorted.
        Func<int[]> open = () =>
        {
            Play.Click("ButtonMission");
            Engine.Run(0.2f);
            Play.Click("Button - Return");
            Engine.Run(0.5f);
            return user.missionList.Keys.OrderBy(k => k).ToArray();
        };
        // A table left with missions 2, 3 and 5.
        foreach (int id in GameRuntimeData.allMissions.Keys.Where(k => k != 2 && k != 3 && k != 5).ToList())
            GameRuntimeData.allMissions.Remove(id);
        // The new user's list is empty after sign-in, so three are drawn, and with only 2, 3 and 5
        // left all three come.
        Assert.Equal(new[] { 2, 3, 5 }, open());
        user.missionList.Remove(5);
        user.missionList.Add(99, 0);        // removed from the table: 5 replaces it
        // The list {2, 3, 99} loses 99 and gets 5, the only table id it does not already hold.
        Assert.Equal(new[] { 2, 3, 5 }, open());
        user.missionList.Add(98, 0);        // none left to replace it
        // {2, 3, 5, 98} loses 98 with nothing left to draw, leaving three.
        Assert.Equal(new[] { 2, 3, 5 }, open());
        GameRuntimeData.allMissions.Remove(5);
        user.missionList.Clear();           // fewer missions than a day's three
        // An empty list fills with as many missions as the table has: two, not three.
        Assert.Equal(new[] { 2, 3 }, open());
    }

    /// <summary>
    /// A counter moves only for missions whose condition matches and keeps counting past its
    /// target, while the finish is recorded once.
    /// </summary>
    [Fact]
    public void MissionProgressCountsOnlyItsConditionAndFinishesOnce()
    {
        UserInfo user = Enter(Play.NewName());
        user.missionList.Clear();
        user.missionList.Add(7, 0);         // 进行3次无尽模式
        user.missionList.Add(12, 0);        // 无尽模式累计奔跑5000米

        // Finite adds nothing to either mission; Infinite adds 2 to mission 7 only, which is short
        // of its target, so nothing is finished yet.
        GameRuntimeData.SetDailyMission("Finite", 1);
        GameRuntimeData.SetDailyMission("Infinite", 2);
        Assert.Equal(2, user.missionList[7]);
        Assert.Equal(0, user.missionList[12]);
        Assert.Empty(user.checkMissionList);

        // These two calls bring mission 7 to 4. Whichever call reaches the target, the result is
        // one unclaimed entry and one counted finish.
        GameRuntimeData.SetDailyMission("Infinite", 1);
        GameRuntimeData.SetDailyMission("Infinite", 1);
        Assert.Equal(4, user.missionList[7]);
        Assert.False(user.checkMissionList[7]);
        Assert.Single(user.checkMissionList);
        Assert.Equal(1, user.missionFinishNumber);
    }

    /// <summary>
    /// The notice shows the days to the next version and reopens at each login until the day's card
    /// is taken. After that it leads home, and a later login skips it.
    /// </summary>
    [Fact]
    public void NoticeShowsTheNextVersionAtEachLoginThenOpensSignInOnlyWhileItIsOpen()
    {
        string name = Play.NewName();
        Play.Login(name, true);
        TimeSpan left = Utility.GetTimeToNextVersion();
        // D2 pads the day count to two digits, so 5 days shows as 05.
        Assert.StartsWith(string.Format("距离下个版本\n\n {0:D2}天！！", left.Days), Play.Label("NextVersionTime"));

        // Left at the notice: a login later that day opens it again, as today's sign-in is still open.
        Play.Login(name, true);
        Assert.True(Active("NextVersionTime"));
        Play.Click("ButtonConfirm");
        Engine.Run(0.2f);
        Assert.True(Active("ButtonSignin"));
        // Once the notice is confirmed, a profile file exists to load.
        Assert.NotNull(Play.Saved());

        // Back in the menu later the same day, after the sign-in: the notice leads home.
        Play.Click("ButtonSignin");
        Engine.Run(0.2f);
        // Reloading the menu scene without a login is how the menu is re-entered, as
        // Play.BackToMenu also does.
        Application.LoadLevel("MainMenu");
        Engine.Run(0.5f);
        Play.Click("ButtonConfirm");
        Engine.Run(0.5f);
        Assert.True(Active("ButtonMission"));

        // A second login the same day goes straight home.
        Play.Login(name);
        Assert.Null(Play.Find("NextVersionTime"));
        Assert.True(Active("ButtonMission"));
    }

    /// <summary>
    /// Taking today's card pays its gold, marks the day, clears the day's missions and resets
    /// normalTreasureTimes, and all of it is saved. Closing the popup pays nothing more.
    /// </summary>
    [Fact]
    public void TodaysCardIsClaimedOnceThroughThePopupAndResetsTheDay()
    {
        UserInfo user = ToSignIn(Play.NewName());
        // Zeroed so the sign-in's reset to 5 can be seen.
        user.normalTreasureTimes = 0;
        Assert.True(Active("Day1/Select"));
        Assert.False(Active("Day1/flag"));
        Assert.Equal("x2000", Play.Label("Day3/number"));
        // The mask marks days already taken, so day 3 is unmasked on a new profile.
        Assert.False(Active("Day3/mask"));
        Assert.False(Active("ButtonAll"));

        int gold = user.Gold;
        Play.Click("ButtonSignin");
        Engine.Run(0.2f);
        Assert.Equal(gold + 1000, user.Gold);
        Assert.Equal("x1000", Play.Label("Panel - RewardShow(Clone)/Grid/Item(Clone)/Label"));
        UserInfo saved = Play.Saved();
        Assert.Equal(1, saved.SignInDays);
        Assert.Empty(saved.missionList);
        Assert.Equal(5, saved.normalTreasureTimes);

        // The sign-in button is gone once the card is taken, so the card can't be taken twice.
        Assert.Null(Play.Find("ButtonSignin"));
        Assert.True(Active("Day1/flag"));
        Play.Click("Panel - RewardShow(Clone)/ButtonConfirm");
        Engine.Run(0.5f);
        Assert.True(Active("ButtonMission"));
        Assert.Equal(gold + 1000, user.Gold);
    }

    /// <summary>Six days taken: the seventh card is today's, and after it the next day's is the first.</summary>
    [Fact]
    public void SignInDaysWrapAfterTheSeventh()
    {
        string name = Play.NewName();
        Play.Login(name, true);
        GameDataMng.UserInfo.SignInDays = 6;
        Play.Click("ButtonConfirm");
        Engine.Run(0.2f);
        Assert.True(Active("Day7/Select"));
        for (int day = 1; day <= 7; day++)
        {
            Assert.Equal(day < 7, Active("Day" + day + "/mask"));
        }
        Play.Click("ButtonSignin");
        Engine.Run(0.2f);
        // Taking the seventh card wraps the count to 0 rather than 7.
        Assert.Equal(0, GameDataMng.UserInfo.SignInDays);

        // A day later the notice and sign-in open again, starting from day 1.
        DayPasses();
        ToSignIn(name);
        Assert.True(Active("Day1/Select"));
    }

    /// <summary>
    /// The activity pages list their steps. First recharge sends the player to the charge panel
    /// until isFirstRecharge is set; then it pays once and its button stops taking clicks.
    /// </summary>
    [Fact]
    public void ActivityPagesListTheirStepsAndFirstRechargeIsClaimedOnceCharged()
    {
        UserInfo user = Enter(Play.NewName());
        OpenActivities();
        Assert.Equal("累计奔跑5000米", Play.Label("ScrollRun/Grid/Item(Clone)/LabelDescription"));
        // Each grid is counted minus one child that is not a listed item; here three steps are
        // listed.
        Assert.Equal(3, Play.Find("ScrollRun/Grid").transform.childCount - 1);

        Play.Click("Title7");
        Assert.Equal(Utility.GetDaysOfNowMonth(), Play.Find("ScrollSgin/Grid").transform.childCount - 1);
        Assert.Equal("本月签到 : 0次", Play.Label("ActivityTimeLabel"));

        Play.Click("Title3");
        Assert.Equal("前往充值", Play.Label("ReChargeButton/Label"));
        Play.Click("ReChargeButton");
        Engine.Run(0.2f);
        Assert.True(Active("Panel - Charge(Clone)"));

        user.activityRecordInfo.isFirstRecharge = true;     // as a completed charge leaves it
        // The page is reopened so it reads the new flag.
        OpenActivities();
        Play.Click("Title3");
        int diamond = user.Diamond, gold = user.Gold;
        Play.Click("ReChargeButton");
        Engine.Run(0.2f);
        // First recharge pays 60 diamonds, 5000 gold and 5 grenades, and the popup grid lists four
        // rewards.
        Assert.Equal(diamond + 60, user.Diamond);
        Assert.Equal(gold + 5000, user.Gold);
        Assert.Equal(5, user.userItems[(int)SkillDB.SkillEnum.Skill_HandGrenade]);
        Assert.Equal(4, Play.Find("Panel - GetShowContent(Clone)/Grid").transform.childCount - 1);
        Assert.True(Play.Saved().activityMissionList[301].isReward);
        Assert.Equal("已领取", Play.Label("ReChargeButton/Label"));
        // Commands.Click reports false once the button takes no clicks, so a second claim is
        // refused.
        Assert.False(Commands.Click("ReChargeButton"));
    }

    /// <summary>Sets the process's time zone so that the local hour is the one given.</summary>
    static void SetLocalHour(int hour)
    {
        // The offset is the local hour minus the UTC hour, brought into 0..23. Example: for noon
        // at 03 UTC it is 9, and for 18:00 at 02 UTC it is 16.
        int offset = (hour - DateTime.UtcNow.Hour + 24) % 24;
        // Offsets above 14 become negative, which keeps them within the range of the Etc zones (-9
        // to +14 here): 16 becomes -8.
        if (offset > 14)
        {
            offset -= 24;
        }
        // Etc zone signs are inverted under POSIX, so "Etc/GMT-9" is UTC+9, and 03 UTC reads as
        // local noon.
        Environment.SetEnvironmentVariable("TZ", offset > 0 ? "Etc/GMT-" + offset : "Etc/GMT+" + (-offset));
        // TimeZoneInfo caches the local zone; clearing it makes the new TZ take effect.
        System.TimeZoneInfo.ClearCachedData();
    }

    /// <summary>
    /// Free energy can be claimed at noon while two claims are left and in the evening while one is
    /// left. It is refused when energy is full, shows as claimed once that window's claim is used,
    /// and shows as not yet open at 10.
    /// </summary>
    [Theory]
    [InlineData(12, false, 2, "领取", 5)]
    [InlineData(12, true, 2, "体力已满", 0)]
    [InlineData(12, false, 1, "已领取", 0)]
    [InlineData(18, false, 1, "领取", 5)]
    [InlineData(18, false, 0, "已领取", 0)]
    [InlineData(10, false, 2, "未到体力领取时间", 0)]
    public void FreeEnergyOnlyInItsWindowsOnceEachAndNotWhenFull(int hour, bool full, int claimsLeft, string label, int granted)
    {
        // TZ is read first and restored in finally, so later tests keep the machine's zone even if
        // an assertion fails.
        string tz = Environment.GetEnvironmentVariable("TZ");
        try
        {
            SetLocalHour(12);
            UserInfo user = Enter(Play.NewName());
            // One energy is spent so energy is not full unless the case below makes it so.
            UserInfoUtil.UseEnergy();
            OpenActivities();
            Play.Click("Title6");       // shown claimable first, so the button has a handler

            SetLocalHour(hour);
            // getPowerTimes is the number of claims left that day. At noon, 2 means noon's is open
            // and 1 that it was taken; in the evening, 1 means open and 0 taken.
            user.activityRecordInfo.getPowerTimes = claimsLeft;
            if (full)
            {
                // A LastEnergyTime of 0 is how the full case is set up.
                user.LastEnergyTime = 0;
            }
            // Switching to another title and back redraws the energy page under the new hour and
            // the changed fields.
            Play.Click("Title1");
            Play.Click("Title6");
            Assert.Equal(label, Play.Label("PhysicalPowerButton/Label"));
            int energy = user.AddtionalEnergy;
            Play.Click("PhysicalPowerButton");
            Assert.Equal(energy + granted, user.AddtionalEnergy);
            // The reward popup appears only when energy was actually granted.
            Assert.Equal(granted > 0, Active("Panel - GetShowContent(Clone)"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", tz);
            System.TimeZoneInfo.ClearCachedData();
        }
    }

    /// <summary>
    /// Milestones light up up to the run distance and can be claimed only in order, each paying
    /// once and leaving the badge.
    /// </summary>
    [Fact]
    public void MilestonesLightUpToTheDistanceAndAreClaimedInOrder()
    {
        UserInfo user = ToSignIn(Play.NewName());
        user.Mileages = 6000;       // reaches milestones 0 (1000 m) and 1 (5000 m)
        Play.Click("ButtonSignin");
        Engine.Run(0.2f);
        Play.Click("Panel - RewardShow(Clone)/ButtonConfirm");
        Engine.Run(0.5f);
        // Both milestones reached and not yet claimed count on the menu badge.
        Assert.Equal("2", Play.Label("Button - Milestone/LabelMessage"));

        Play.Click("Button - Milestone");
        Engine.Run(0.2f);
        // Enabled sprites mark reached points and the claimable reward, while Point20 is not
        // reached and stays disabled.
        Assert.Equal("pointEnable", Sprite("Point00"));
        Assert.Equal("rewardEnable", Sprite("Reward0"));
        Assert.True(Active("Reward0/Effect"));
        Assert.Equal("pointDisable", Sprite("Point20"));

        Play.Click("Reward1");      // not before milestone 0
        Engine.Run(0.1f);
        Assert.Null(Play.Find("ButtonAcquire"));
        Play.Click("ButtonCancel");

        int gold = user.Gold;
        Play.Click("Reward0");
        Engine.Run(0.1f);
        Assert.Equal("累计奔跑1000米", Play.Label("Condition/Content"));
        Assert.Equal("money", Sprite("Item1/reward"));
        Play.Click("ButtonAcquire");
        // Milestone 0 pays 1000 gold and is saved in MileageList under its index, and milestone 1
        // becomes claimable.
        Assert.Equal(gold + 1000, user.Gold);
        Assert.Contains(0, Play.Saved().MileageList.Keys);
        Assert.Equal("rewardEnable", Sprite("Reward1"));
        Assert.True(Active("Reward1/Effect"));

        Play.Click("Reward1");
        Engine.Run(0.1f);
        Play.Click("ButtonAcquire");
        // Milestone 1 adds 2000 gold (3000 over both) and leaves AddtionalEnergy at 5.
        Assert.Equal(gold + 3000, user.Gold);
        Assert.Equal(5, user.AddtionalEnergy);

        Play.Click("Reward2");      // 10000 m is not reached
        Engine.Run(0.1f);
        Assert.Null(Play.Find("ButtonAcquire"));
        Play.Click("ButtonCancel");
        Play.Click("ButtonReturn");
        Engine.Run(0.5f);
        // With both claimed, the badge is gone.
        Assert.False(Active("Button - Milestone/Message"));
    }
}
