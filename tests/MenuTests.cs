/*
 * Drives the menu scene end to end through the Play and Engine helpers. Each test logs in a fresh
 * player with Enter, may edit GameDataMng.UserInfo, and logs in again with ReEnter so the menu is
 * rebuilt from the saved profile. It then clicks or keys buttons by name, advances the engine
 * clock and checks panels, labels and profile fields. Tests that change shared state, such as
 * shootData's unlock condition or the user settings, put the earlier value back in finally blocks.
 */
using System;
using System.Linq;
using Sirius.Protocol;
using UnityEngine;
using Xunit;

/// <summary>The menu scene: loading, the home page, its buttons, settings, rank and charge.</summary>
public class MenuTests
{
    /// <summary>Logs in a new player and lets the role model slide in.</summary>
    static void Enter()
    {
        Play.Login(Play.NewName());
        Engine.Run(1.5f);
    }

    /// <summary>Logs in again with the saved profile.</summary>
    static void ReEnter()
    {
        // Saving first puts a test's in-memory edits into the profile that the next login reads;
        // the purchase test relies on this to see an unlock survive a new login.
        UserInfoUtil.Save();
        Play.Login(GameDataMng.UserInfo.Account);
        Engine.Run(1.5f);
    }

    [Fact]
    public void LoginOpensTheHomePageThroughLoading()
    {
        Enter();

        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.Null(Play.Find("Panel - Loading(Clone)"));
        Assert.NotNull(Play.Find("Panel - HomePage(Clone)"));
        Assert.NotNull(Play.Find("Main"));
    }

    [Fact]
    public void ComicShowsFirstUntilFinishedThenLoadingOpensTheMenu()
    {
        Enter();
        // Clearing finishComic and logging in again makes the comic come up before loading.
        GameDataMng.UserInfo.finishComic = false;
        ReEnter();

        Assert.Null(Play.Find("Panel - HomePage(Clone)"));
        // Three Next taps go through the comic, and only then does loading open the home page.
        for (int i = 0; i < 3; i++)
        {
            Play.Click("Button - Next");
        }
        Engine.Run(0.5f);
        Assert.NotNull(Play.Find("Panel - HomePage(Clone)"));

        // The second login shows no comic, so finishing it set finishComic back in the profile.
        ReEnter();
        Assert.Null(Play.Find("Button - Next"));
        Assert.NotNull(Play.Find("Panel - HomePage(Clone)"));
    }

    /// <summary>The home page's skate button is hidden at its start; a run's end reaches the screen.</summary>
    [Fact]
    public void SkateScreenListsEverySkateAndReturnsToTheMainMenu()
    {
        Enter();
        // The skate screen is reached through BackToMenu's chosen screen, because its home page
        // button is hidden at the start.
        Play.BackToMenu((int)UIStateId.Skate);
        Transform grid = Play.Find("Panel - Skate(Clone)").FindChildByName("Grid").transform;
        // The grid holds one child beyond the skate rows, which is why the first skate is checked
        // at child 1 rather than 0.
        Assert.Equal(GameDataMng.UserInfo.SkateInfos.Count + 1, grid.childCount);
        SkateInfo first = GameDataMng.UserInfo.SkateInfos.Values.First();
        Assert.Equal(!first.isUnlock, grid.GetChild(1).gameObject.FindChildByName("locked").activeSelf);

        Play.Click("Button - Return");
        Engine.Run(0.2f);
        Assert.NotNull(Play.Find("Panel - HomePage(Clone)"));
    }

    /// <summary>An id loading doesn't know opens the main menu (the known ones: the runs' ends in ResultTests).</summary>
    [Fact]
    public void LoadingOpensTheMainMenuForAnUnknownOrStaleChosenModel()
    {
        Enter();
        Play.BackToMenu(99);
        Assert.NotNull(Play.Find("Panel - HomePage(Clone)"));
    }

    [Fact]
    public void HomePageShowsRoleCurrencyAndBadges()
    {
        Enter();
        // A fresh profile starts on role 0 at level 1 of 10, with 15 energy and 3 on Prop1's HP;
        // gold and diamond are compared with the profile, not fixed numbers.
        Assert.Equal("杰克", Play.Label("InforName"));
        Assert.Equal("1", Play.Label("InforLV"));
        Assert.Equal("/10", Play.Label("LabelMaxLevel"));
        Assert.Equal("3", Play.Label("Prop1/HP"));
        Assert.Equal(GameDataMng.UserInfo.Gold.ToString(), Play.Label("LabelGold"));
        Assert.Equal(GameDataMng.UserInfo.Diamond.ToString(), Play.Label("LabelDiamond"));
        Assert.Equal("15", Play.Label("LabelEnergy"));
        // The portrait: the costume's model with the starting pistol in both hands.
        Transform model = Play.Find("PivotOfRole").transform.GetChild(0);
        Assert.Equal("Character_Role1_Costume1000(Clone)", model.name);
        // Each hand's weaponScale holds exactly one weapon.
        Assert.Equal(1, model.gameObject.FindChildByName("main_hand").FindChildByName("weaponScale").transform.childCount);
        Assert.Equal(1, model.gameObject.FindChildByName("off_hand").FindChildByName("weaponScale").transform.childCount);
        Assert.Null(Play.Find("ButtonTreasure/Message"));

        UserInfo user = GameDataMng.UserInfo;
        // Each flag set here should light one badge after the new login.
        user.treasureInGame = 1;
        user.hasDecorationComposed = true;
        user.isChangeScore = true;
        int unchecked_ = user.checkMissionList.Count(p => !p.Value);
        // Mission 999 is added unchecked, so the badge count must rise by one: with 2 unchecked
        // before, it shows "3".
        user.checkMissionList[999] = false;
        ReEnter();
        Assert.NotNull(Play.Find("ButtonTreasure/Message"));
        Assert.NotNull(Play.Find("ButtonRank/Message"));
        Assert.NotNull(Play.Find("ButtonDecoration/Message"));
        Assert.Equal((unchecked_ + 1).ToString(), Play.Label("ButtonMission/LabelMessage"));
    }

    [Fact]
    public void ArrowsSlideToTheNextRoleAndShowItsPriceOrCondition()
    {
        Enter();
        Play.Click("ButtonRight");
        // During the slide the incoming model sits under RolePiot and the buy button is hidden;
        // after 2 s it has moved under PivotOfRole.
        Assert.Equal(1, Play.Find("RolePiot").transform.childCount);
        Assert.Null(Play.Find("ButtonBuyRole"));
        Assert.Equal("莉莉", Play.Label("InforName"));

        Engine.Run(2f);
        Assert.Equal(0, Play.Find("RolePiot").transform.childCount);
        Assert.Equal(1, Play.Find("PivotOfRole").transform.childCount);
        // Role 1 is priced at 6000 in gold, shown with the "money" sprite.
        Assert.Equal("6000", Play.Label("ButtonBuyRole/Label"));
        Assert.Equal("money", Play.Find("ButtonBuyRole/Sprite1").GetComponent<UISprite>().spriteName);

        Play.Click("ButtonRight");
        Engine.Run(2f);
        Assert.Null(Play.Find("ButtonBuyRole"));
        // Role 2 shows its unlock condition instead of a buy button while that condition is set.
        Assert.Equal("挑战模式累计30个星星数之后解锁", Play.Label("Button - ToStageFinite/Stage"));

        // Two left slides return to role 0, which is owned and so shows neither a price nor a
        // condition.
        for (int i = 0; i < 2; i++)
        {
            Play.Click("ButtonLeft");
            Engine.Run(2f);
        }
        Assert.Equal("杰克", Play.Label("InforName"));
        Assert.Null(Play.Find("ButtonBuyRole"));
        Assert.Null(Play.Find("Button - ToStageFinite"));
    }

    [Fact]
    public void TyphoonCostumeLoopsItsEffectOnTheModelUntilTheRoleChanges()
    {
        Enter();
        UserInfo user = GameDataMng.UserInfo;
        // Role 1 is unlocked with costume 2001 both selected for it and current, so the home page
        // opens on that model.
        user.userRoles[1].UnLock();
        user.costumeSelectList[1] = 2001;
        user.currentSelectCostume = 2001;
        ReEnter();

        GameObject model = Play.Find("PivotOfRole").transform.GetChild(0).gameObject;
        Assert.Equal("Character_Role2_Costume2001(Clone)", model.name);
        GameObject fx = model.FindChildByPartName("fx_typhoon_UI");
        Assert.True(fx.activeSelf);
        // The loop stops as soon as the effect turns off, bounded by loopAnimationTime seconds of
        // steps at 30 per second.
        for (int i = 0; i < GameRuntimeData.loopAnimationTime * 30 && fx.activeSelf; i++)
        {
            Engine.Step();
        }
        Assert.False(fx.activeSelf);
        // The effect comes back 0.3 s after it goes off, so it loops rather than playing once.
        Engine.Run(0.3f);
        Assert.True(fx.activeSelf);

        Play.Click("ButtonLeft");
        Engine.Run(GameRuntimeData.loopAnimationTime);
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null on the
        // reference would not.
        Assert.True(fx == null);
        Assert.Null(Play.Find("PivotOfRole").FindChildByPartName("fx_typhoon_UI"));
    }

    /// <summary>Role 1 costs 6000 gold; role 2 is given a 300 diamond price with no unlock condition.</summary>
    [Theory]
    [InlineData(1, 6000, 0, true)]
    [InlineData(1, 5999, 1000, false)]
    [InlineData(2, 0, 300, true)]
    [InlineData(2, 100000, 299, false)]
    public void BuyingARoleNeedsEnoughOfItsCurrency(int role, int gold, int diamond, bool bought)
    {
        // Zeroing shootData[2]'s unlock condition lets role 2 show a price; shootData is shared
        // game data, so the finally block restores it.
        PlayerData data = GameDataMng.GameInfo.shootData[2];
        int condition = data.unlockCondition;
        data.unlockCondition = 0;
        try
        {
            Enter();
            GameDataMng.UserInfo.Gold = gold;
            GameDataMng.UserInfo.Diamond = diamond;
            for (int i = 0; i < role; i++)
            {
                Play.Click("ButtonRight");
                Engine.Run(2f);
            }
            Play.Click("ButtonBuyRole");
            Engine.Run(0.2f);

            RoleInfo info = GameDataMng.UserInfo.userRoles[role];
            Assert.Equal(bought, info.IsUnLock());
            if (bought)
            {
                Assert.Equal(1, info.Level);
                // Each buying row holds exactly the price, so a purchase leaves nothing: 6000 gold
                // for role 1 leaves 0 gold and 0 diamonds.
                Assert.Equal(0, GameDataMng.UserInfo.Gold + GameDataMng.UserInfo.Diamond);
                Assert.Null(Play.Find("ButtonBuyRole"));
                ReEnter();
                Assert.True(GameDataMng.UserInfo.userRoles[role].IsUnLock());
            }
            else
            {
                // The message names the currency that is short; 5999 gold fails even with 1000
                // diamonds, so a role takes only its own currency.
                Assert.Equal(role == 1 ? "金币不足，是否去购买金币？" : "钻石不足，是否去购买钻石？", Play.Label("Label - Confirm"));
                Play.Click("Button - Confirm");
                Assert.NotNull(Play.Find("Panel - Charge(Clone)"));
            }
        }
        finally
        {
            data.unlockCondition = condition;
        }
    }

    [Theory]
    [InlineData("ButtonSetting", "Panel - Setting", "Button - Return")]
    [InlineData("ButtonRank", "Panel - Rank", "Button - Return")]
    [InlineData("ButtonHappyTime", "Panel - HappyTime", "Button - Return")]
    [InlineData("ButtonMission", "Panel - Mission", "Button - Return")]
    [InlineData("ButtonShop", "Panel - Shop", "Button - Return")]
    [InlineData("ButtonTreasure", "Panel - Treasure", "Button - Return")]
    [InlineData("ButtonAwesome", "Panel - Awesome", "ButtonCancel")]
    [InlineData("ButtonRoleInfor", "Panel - CharacterUp", "Button - Return")]
    [InlineData("ButtonInfinite", "Panel - Prepare", "ButtonReturn")]
    public void EachHomeButtonOpensItsScreenAndReturnComesBack(string button, string panel, string back)
    {
        // Past the guide, which keeps some returns off.
        Enter();
        GameDataMng.UserInfo.finishGuide = true;
        ReEnter();
        Play.Click(button);
        Engine.Run(0.2f);
        // The opened screen replaces the home page instead of covering it.
        Assert.NotNull(Play.Find(panel + "(Clone)"));
        Assert.Null(Play.Find("Panel - HomePage(Clone)"));

        Play.Click(back);
        Engine.Run(0.2f);
        Assert.Null(Play.Find(panel + "(Clone)"));
        Assert.NotNull(Play.Find("Panel - HomePage(Clone)"));
    }

    [Fact]
    public void HappyTimeShowsTheDaySinceRegistration()
    {
        Enter();
        // Moving registration back two days (2 × 86400 s) opens Day3, so days are counted from 1.
        GameDataMng.UserInfo.registerTime -= 2 * 86400;
        ReEnter();
        Play.Click("ButtonHappyTime");
        Engine.Run(0.1f);
        // Only one day panel under Panels is active at a time.
        Assert.Equal("Day3", Play.Find("Panels").transform.Cast<Transform>().Single(t => t.gameObject.activeSelf).name);

        // Eight days back in all, the HappyTime button is gone from the home page.
        GameDataMng.UserInfo.registerTime -= 6 * 86400;
        ReEnter();
        Assert.Null(Play.Find("ButtonHappyTime"));
    }

    /// <summary>
    /// A tap opens the challenge screen and the home page goes with its delayed EnterStage; the
    /// button's key (space or pad) runs EnterStage alone: choose mode after 0.5 s, or the lock message.
    /// </summary>
    [Fact]
    public void CampaignOpensChallengeAndItsKeyChoosesModeOrRefusesALockedRole()
    {
        Enter();
        GameDataMng.UserInfo.finishGuide = true;
        ReEnter();
        Play.Click("ButtonFinite");
        Engine.Run(1f);
        Assert.NotNull(Play.Find("Panel - StateChallenge(Clone)"));
        Assert.Null(Play.Find("Panel - ChooseMode(Clone)"));
        Play.Click("ButtonReturn");
        Engine.Run(0.2f);
        Assert.NotNull(Play.Find("Panel - HomePage(Clone)"));

        // OnKey is sent directly, the same message NGUI sends for a key press.
        Play.Find("ButtonFinite").SendMessage("OnKey", KeyCode.Space);
        // At 0.4 s the home page is still there, and by 0.6 s choose mode is open, which brackets
        // EnterStage's 0.5 s delay.
        Engine.Run(0.4f);
        Assert.NotNull(Play.Find("Panel - HomePage(Clone)"));
        Engine.Run(0.2f);
        Assert.NotNull(Play.Find("Panel - ChooseMode(Clone)"));
        Play.Click("Panel - ChooseMode(Clone)/Button - Return");
        Assert.NotNull(Play.Find("Panel - HomePage(Clone)"));

        Play.Click("ButtonRight");
        // The key comes right after the right arrow, so EnterStage checks role 1, which is locked.
        Play.Find("ButtonFinite").SendMessage("OnKey", KeyCode.Space);
        Engine.Run(0.6f);
        Assert.Equal("该角色未解锁", Play.Label("Label - Confirm"));
        Assert.Null(Play.Find("Panel - ChooseMode(Clone)"));
    }

    /// <summary>A role switch while the key's EnterStage waits stops it; the button takes taps again.</summary>
    [Fact]
    public void RoleSwitchWhileTheCampaignKeyWaitsLeavesTheButtonTappable()
    {
        Play.Home();
        Play.Find("ButtonFinite").SendMessage("OnKey", KeyCode.Space);
        // The left arrow is clicked while the key's EnterStage is still waiting.
        Play.Click("ButtonLeft");
        Engine.Run(2f);
        Play.Tap(Play.Find("ButtonFinite"));
        Assert.NotNull(Play.Find("Panel - StateChallenge(Clone)"));
    }

    [Fact]
    public void SettingsTurnMusicAndSoundOffAndOnAgain()
    {
        // Music is turned off before login so the menu starts silent; both settings are set back
        // to 1 afterwards.
        GameDataMng.UserSetting.SetMusic(0);
        try
        {
            Enter();
            AudioSource music = Play.Find("UI Root").GetComponent<AudioSource>();
            Assert.False(music.isPlaying);
            Play.Click("ButtonSetting");
            Engine.Run(0.1f);
            Assert.Equal("音乐：关", Play.Label("Button - Music/Label"));

            Play.Click("Button - Music");
            // One tap turns music on, starts the menu's AudioSource and unmutes it.
            Assert.True(GameDataMng.UserSetting.IsMusicEnable());
            Assert.True(music.isPlaying);
            Assert.False(music.mute);
            Play.Click("Button - Music");
            Assert.False(music.isPlaying);
            Assert.Equal("音乐：关", Play.Label("Button - Music/Label"));
            Play.Click("Button - Music");
            Assert.True(music.isPlaying);

            // Sound starts enabled, so a single tap turns it off.
            Play.Click("Button - Sound");
            Assert.False(GameDataMng.UserSetting.IsAudioEnable());
            Assert.Equal("音效：关", Play.Label("Button - Sound/Label"));
            Play.Click("Button - Sound");
            Assert.True(GameDataMng.UserSetting.IsAudioEnable());
        }
        finally
        {
            GameDataMng.UserSetting.SetMusic(1);
            GameDataMng.UserSetting.SetAudio(1);
        }
    }

    [Fact]
    public void RankListsOneMarkedRowALeaderboard()
    {
        Enter();
        // Rank 1 on the first leaderboard should show the gold medal, and the third leaderboard's
        // history score should land on the grid's last row.
        GameDataMng.UserInfo.rankInfos[0].Rank = 1;
        GameDataMng.UserInfo.rankInfos[2].ScoreHistory = 4321;
        Play.Click("ButtonRank");
        Engine.Run(0.1f);

        Transform grid = Play.Find("Grid").transform;
        // The grid holds one row per Leaderboard value plus one extra child, so rankInfos[0] is
        // child 1.
        Assert.Equal(Enum.GetValues(typeof(Leaderboard)).Length + 1, grid.childCount);
        Transform first = grid.GetChild(1), last = grid.GetChild(grid.childCount - 1);
        Assert.Equal(GameDataMng.UserInfo.Account, first.gameObject.FindChildWidgetByName<UILabel>("Name").text);
        Assert.Equal("GoldMedal", first.gameObject.FindChildWidgetByName<UISprite>("NumberPicture").spriteName);
        Assert.Equal("4321", last.gameObject.FindChildWidgetByName<UILabel>("Number").text);
        // Both rows carry the player's own marker.
        Assert.True(first.gameObject.FindChildByName("Numberselect").activeSelf);
        Assert.True(last.gameObject.FindChildByName("Numberselect").activeSelf);
    }

    [Fact]
    public void ChargeShowsTheChosenRowsSellsForDiamondsTurnsToDiamondsWhenShortAndSendsPacksToTheStore()
    {
        Enter();
        int gold = GameDataMng.UserInfo.Gold, diamond = GameDataMng.UserInfo.Diamond;
        // Page 1 of charge is the gold page, as its two active rows show.
        UIStateManager.share.ShowCommon(false);
        UIStateManager.share.ToStateCharge(1);
        Engine.Run(0.1f);
        Transform grid = Play.Find("Grid").transform;
        Assert.Equal(GameDataMng.GameInfo.ChargeConfig.Count + 1, grid.childCount);
        Assert.Equal(new[] { "购买2000金币", "购买11000金币" },
            Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject)
                .Where(g => g.activeSelf).Select(g => g.FindChildWidgetByName<UILabel>("pName").text));

        // Selling the first row spends 20 diamonds for 2000 gold, and the gold label updates at
        // once.
        Play.Click("Button - Sell");
        Engine.Run(0.1f);
        Play.Click("Button - Confirm");
        Assert.Equal(diamond - 20, GameDataMng.UserInfo.Diamond);
        Assert.Equal(gold + 2000, GameDataMng.UserInfo.Gold);
        Assert.Equal((gold + 2000).ToString(), Play.Label("LabelGold"));
        // The purchase is kept through a new login.
        ReEnter();
        Assert.Equal(gold + 2000, GameDataMng.UserInfo.Gold);

        // Short of diamonds on the gold page: the diamond page opens, and its return still leaves charge.
        UIStateManager.share.ToStateCharge(1);
        Engine.Run(0.1f);
        // With 10 diamonds the same 20-diamond row can't be paid for, so confirming opens the
        // diamond page.
        GameDataMng.UserInfo.Diamond = 10;
        Play.Click("Button - Sell");
        Engine.Run(0.1f);
        Play.Click("Button - Confirm");
        Engine.Run(0.1f);
        // Blanking the label and refreshing shows that the page is rebuilt from diamond rows, not
        // left as it was.
        Play.Find("pName").GetComponent<UILabel>().text = "";
        UIStateManager.share.RefreshCharge();
        Assert.Equal("购买60钻石", Play.Label("pName"));
        Play.Click("Button - Sell");
        Engine.Run(0.1f);
        Play.Click("Button - Confirm");
        Engine.Run(1f);
        // A diamond pack goes to the store as a request for "600", and the diamonds stay at 10
        // after the 1 s wait.
        Assert.Equal("600", StoreHelper.getInstance().Requested.Last());
        Assert.Equal(10, GameDataMng.UserInfo.Diamond);

        // Return leaves charge for the home page even though charge was reopened on the diamond
        // page.
        Play.Click("Panel - Charge(Clone)/Button - Return");
        Assert.NotNull(Play.Find("Panel - HomePage(Clone)"));
    }
}
