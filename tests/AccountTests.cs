/*
 * Tests drive the first scene through the Play helper: start the scene or log in, act through
 * clicks, typed commands or engine time, then check the UI, the user data, the saved files and the
 * scene name. Logins persist account files and a login history that later starts read, so each
 * test takes its names from Play.NewName. The music setting is shared user state, so the test that
 * changes it restores it in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The first scene: the account screen and login.</summary>
public class AccountTests
{
    [Fact]
    public void ScreenShowsLastAccountAndEarlierOnesWithMusicAsSet()
    {
        // Logging in first, then second, makes second the last account: it must fill the input and
        // head the popup list.
        string first = Play.NewName(), second = Play.NewName();
        Play.Login(first);
        Play.Login(second);

        Play.Start();
        Assert.Equal(second, Play.Find("InputAccount").GetComponent<UIInput>().value);
        List<string> items = Play.Find("Popup List").GetComponent<UIPopupList>().items;
        Assert.Equal(second, items[0]);
        Assert.Contains(first, items);
        Assert.True(Play.Find("UI Root").GetComponent<AudioSource>().isPlaying);

        // Music at 0 must mute the scene's AudioSource on the next start; the finally puts 1 back
        // so later starts play music again.
        GameDataMng.UserSetting.SetMusic(0);
        try
        {
            Play.Start();
            AudioSource music = Play.Find("UI Root").GetComponent<AudioSource>();
            Assert.True(music.mute);
            Assert.False(music.isPlaying);
        }
        finally
        {
            GameDataMng.UserSetting.SetMusic(1);
        }
    }

    [Fact]
    public void DiceMakesANameFromTheNicknameParts()
    {
        Play.Start();
        Play.Click("btnDice");
        string name = Play.Find("InputAccount").GetComponent<UIInput>().value;

        // The nickname table's first row holds the beginnings and its last row the endings, so a
        // dice name starts with one and ends with the other.
        List<List<string>> parts = GenericHelper.ReadCSV("documents/nicknames");
        Assert.Contains(parts[0], p => name.StartsWith(p));
        Assert.Contains(parts[parts.Count - 1], p => name.EndsWith(p));
    }

    /// <summary>
    /// An empty name and one beginning with a space share the first message; a name containing a
    /// banned word gets the second.
    /// </summary>
    [Theory]
    [InlineData("", "账号或者首字母不能为空")]
    [InlineData(" runner", "账号或者首字母不能为空")]
    [InlineData("xxADMINxx", "含有禁用词！换个名字试试。")]
    public void BadNamesAreRefusedWithAMessage(string name, string message)
    {
        Play.Start();
        Commands.Type("InputAccount " + name);
        Play.Click("btnEnter");
        // After 0.2 s the confirm label is up; 0.5 s later the scene must still be GameStart, and
        // no user file exists for the refused name.
        Engine.Run(0.2f);

        Assert.Equal(message, Play.Label("Label - Confirm"));
        Assert.False(File.Exists(Path.Combine(Play.DataDir, "user_" + name + ".json")));
        Engine.Run(0.5f);
        Assert.Equal("GameStart", Engine.SceneName);
        Play.Click("Button - Confirm");
        Assert.Null(Play.Find("Label - Confirm"));
    }

    [Fact]
    public void ALongNameIsCutToTheInputsLimitAndEnters()
    {
        // The name ends up longer than 16 characters, and only its first 16 become the account.
        string name = Play.NewName() + new string('x', 30);
        Play.Login(name, true);
        Assert.Equal(name.Substring(0, 16), GameDataMng.UserInfo.Account);
        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void GoodNameBuildsSavesAndEntersTheMenu()
    {
        string name = Play.NewName();
        Play.Login(name, true);

        UserInfo user = GameDataMng.UserInfo;
        Assert.Equal(name, user.Account);
        Assert.Equal(120, user.Diamond);
        Assert.Contains(0, user.userWeapons.Keys);
        Assert.Equal(GameDataMng.GameInfo.shootData.Count, user.userRoles.Count);
        Assert.Equal(1, user.userRoles[0].Level);
        Assert.Equal(1, user.StageMission[1].locked);
        Assert.Equal(Enumerable.Range(1, 7), user.loginInfos.Keys);
        Assert.Equal(GameRuntimeData.dailyMissionNumber, user.missionList.Count);
        Assert.NotEmpty(user.activityMissionList);
        Assert.NotEmpty(user.SkateInfos);

        Assert.True(File.Exists(Path.Combine(Play.DataDir, Utility.GetAccountPath(name))));
        Assert.Equal(name, LoginHistory.Instance().GetInfo());
        Assert.Contains("SetAccountName: " + name, TalkingDataHelper.Events);
        Assert.Equal("MainMenu", Engine.SceneName);
    }

    [Fact]
    public void SameNameLaterGetsTheSavedProfileBack()
    {
        string name = Play.NewName();
        Play.Login(name);
        GameDataMng.UserInfo.Gold = 4321;
        GameDataMng.UserInfo.Diamond = 77;
        GameDataMng.UserInfo.userRoles[1].UnLock();
        // The changed profile is saved before the second login, which must read it back.
        UserInfoUtil.Save();

        Play.Login(name);
        Assert.Equal(4321, GameDataMng.UserInfo.Gold);
        Assert.Equal(77, GameDataMng.UserInfo.Diamond);
        Assert.True(GameDataMng.UserInfo.userRoles[1].IsUnLock());
    }
}
