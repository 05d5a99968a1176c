using System.Linq;
using UnityEngine;
using Xunit;
using GuideType = GuideManager.GuideType;

/// <summary>The tutorial: the guide's steps in the menu and in the first run.</summary>
public class GuideTests
{
    static PlayerShoot Player { get { return PlayerShoot.instance; } }

    /// <summary>
    /// A new player whose steps before the given one are done, in the menu opened on chooseModel's
    /// screen (0 home page, 5 campaign) as after a run.
    /// </summary>
    static UserInfo NewPlayer(GuideType from, int chooseModel = 0)
    {
        Play.Login(Play.NewName());
        UserInfo user = GameDataMng.UserInfo;
        for (GuideType step = 0; step < from; step++)
        {
            user.guideInfo[(int)step] = new Guide { id = (int)step, success = 1 };
        }
        Play.BackToMenu(chooseModel);
        return user;
    }

    /// <summary>The one hint on screen (the hand, the text and the highlight).</summary>
    static GameObject Hint()
    {
        GuideHand[] hands = Object.FindObjectsOfType<GuideHand>().Where(h => h.gameObject.activeInHierarchy).ToArray();
        Assert.Single(hands);
        return hands[0].transform.parent.gameObject;
    }

    static string HintText()
    {
        return Hint().FindChildWidgetByName<UILabel>("Label").text;
    }

    /// <summary>Taps what the hint points at, as NGUI's camera would.</summary>
    static void TapHinted()
    {
        Play.Tap(Hint().transform.parent.gameObject);
    }

    static bool SavedAsFinished(GuideType step)
    {
        Guide guide;
        return Play.Saved().guideInfo.TryGetValue((int)step, out guide) && guide.success == 1;
    }

    /// <summary>Each step's hint shows over its target; tapping it ends the step, the next one comes, and each is saved.</summary>
    [Theory]
    [InlineData(GuideType.FirstBattlePrepareFight, 0, "点击这里\n开始闯关|点击这里\n选择关卡|这里可以\n查看任务|点击这里\n购买道具|点击这里\n开始战斗", "ShootLevel_2_1")]
    [InlineData(GuideType.FirstEnterWeaponShop, 0, "点击这里\n武器商城|点击这里\n选择MP5|点击这里\n购买MP5|点击这里\n升级MP5|点击这里\n装备MP5|点击这里\n返回主界面", "MainMenu")]
    [InlineData(GuideType.SecondBattlePrepareFight, 0, "点击这里\n准备战斗|点击这里\n购买道具|点击这里\n开始战斗", "ShootLevel_2_1")]
    public void MenuStepsShowOneAfterAnotherAndAreSaved(GuideType from, int chooseModel, string texts, string sceneAfter)
    {
        NewPlayer(from, chooseModel);
        string[] steps = texts.Split('|');
        for (int i = 0; i < steps.Length; i++)
        {
            Assert.Equal(steps[i], HintText());
            Assert.False(SavedAsFinished(from + i));
            TapHinted();
            Assert.True(SavedAsFinished(from + i));
            Engine.Run(0.6f);
        }
        Assert.Equal(sceneAfter, Engine.SceneName);
        Assert.Empty(Debug.Errors);
    }

    /// <summary>The role steps lead to the role screen, whose return is the guide's last step: finishGuide is set and saved, and no hint shows again.</summary>
    [Fact]
    public void GuideEndsOnTheRoleScreenAndShowsNoMore()
    {
        UserInfo user = NewPlayer(GuideType.FirstChangeRole);
        foreach (string step in new[] { "切换角色", "购买角色", "进入角色页面", "升级角色", "结束教学" })
        {
            Assert.Equal("点击这里\n" + step, HintText());
            TapHinted();
            Engine.Run(1.6f);
        }
        Assert.NotNull(Play.Find("Panel - HomePage(Clone)"));
        Assert.True(user.finishGuide);
        Assert.True(Play.Saved().finishGuide);
        Assert.Empty(Object.FindObjectsOfType<GuideHand>());

        user.guideInfo.Clear();
        Play.BackToMenu((int)UIStateId.MainMenu);
        Play.Click("ButtonFinite");
        Engine.Run(0.6f);
        Assert.Empty(Object.FindObjectsOfType<GuideHand>());
        Assert.Empty(Debug.Errors);
    }

    /// <summary>
    /// A profile part-way through the guide that logs in again later the same day counts the guide as
    /// ended, so the endless prepare's Start starts a run.
    /// </summary>
    [Fact]
    public void ALaterLoginTheSameDayEndsTheGuide()
    {
        UserInfo user = NewPlayer(GuideType.FirstUpgradeWeapon);
        user.LastLoginTime -= 1;
        UserInfoUtil.Save();
        Play.Login(user.Account);
        Assert.True(GameDataMng.UserInfo.finishGuide);
        Assert.True(Play.Saved().finishGuide);
        Play.Click("ButtonInfinite");
        Engine.Run(0.2f);
        Play.Click("ButtonStart");
        Engine.Run(0.6f);
        Assert.Equal("ShootLevel_2_1", Engine.SceneName);
    }

    /// <summary>Runs until a battle step stops the run (at most 5 s).</summary>
    static void UntilPaused()
    {
        for (int i = 0; i < 150 && Time.timeScale > 0; i++)
        {
            Engine.Step();
        }
        Assert.Equal(0f, Time.timeScale);
    }

    /// <summary>
    /// The first run stops for each battle step with the hand swaying, takes only the swipe or button
    /// the step asks for, and runs on once it is done.
    /// </summary>
    [Fact]
    public void FirstRunStopsForEachBattleStepUntilItsSwipeOrButtonAndALossLeadsToTheWeaponShopStep()
    {
        NewPlayer(GuideType.FirstBattleMovingLeft);
        Play.Click("ButtonFinite");
        Engine.Run(1f);
        Play.Click("Reward0");
        Engine.Run(0.5f);
        Play.Click("ButtonAcquire");
        Engine.Run(0.6f);
        Assert.Equal("ShootLevel_2_1", Engine.SceneName);

        UntilPaused();
        Assert.Equal("向左滑动", HintText());
        AnimationState sway = Hint().FindChildByName("Hand").animation["guideArrowSway"];
        float swayed = sway.time, z = Player.transform.position.z;
        Engine.Run(0.2f);
        Assert.NotEqual(swayed, sway.time);
        Commands.Swipe("right");
        Commands.Swipe("up");
        Engine.Run(0.2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(z, Player.transform.position.z);
        Assert.False(SavedAsFinished(GuideType.FirstBattleMovingLeft));
        Commands.Swipe("left");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(SavedAsFinished(GuideType.FirstBattleMovingLeft));
        Engine.Run(0.5f);
        Assert.Equal(-1.5f, Player.transform.position.x, 3);

        UntilPaused();
        Assert.Equal("向右滑动", HintText());
        Commands.Swipe("right");
        Engine.Run(0.5f);
        Assert.Equal(0f, Player.transform.position.x, 3);

        UntilPaused();
        Assert.Equal("向上滑动", HintText());
        Commands.Swipe("up");
        Engine.Run(0.3f);
        Assert.True(Player.transform.position.y > 1f);

        foreach (string button in new[] { "ButtonSkillLong", "ButtonSkillAirAttack" })
        {
            UntilPaused();
            Assert.Equal(button, Hint().transform.parent.name);
            Assert.False(ShooterInput.Instance.AcceptInput);
            Assert.Null(Play.Find(button + "/Block1"));
            Assert.NotNull(Play.Find("ButtonSkillMiddle/Block1"));
            Play.Click(button);
            Assert.Equal(1f, Time.timeScale);
        }
        Engine.Run(2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Object.FindObjectsOfType<GuideHand>());
        Assert.True(ShooterInput.Instance.AcceptInput);
        Assert.True(SavedAsFinished(GuideType.FirstUseItem));
        Assert.Empty(Debug.Errors);

        // Lost, the first run ends on the endless results, whose Main Menu leads home to the weapon shop's step.
        Player.Invulnerable = false;
        Player.OnDamage(GameScore.Hp);
        Engine.Run(1.8f);
        Play.Click("GiftGroup1/Button");
        Play.Click("Button - MainMenu");
        Engine.Run(0.6f);
        Assert.Equal("点击这里\n武器商城", HintText());
    }

    /// <summary>
    /// A step is due when it is the first one not yet finished (the step tests above show the home
    /// page's due steps); a due step of another screen, or one that no screen shows, leaves it bare.
    /// </summary>
    [Theory]
    [InlineData(GuideType.FirstBattleChoose)]
    [InlineData(GuideType.ThirdReturnMainMenu)]
    public void TheHomePageShowsOnlyTheStepThatIsDue(GuideType from)
    {
        NewPlayer(from);
        Assert.Empty(Object.FindObjectsOfType<GuideHand>());
    }

    /// <summary>While a step asks for one swipe, other swipes are dropped; the asked-for one is taken and reported.</summary>
    [Theory]
    [InlineData(SwipeDir.Left, true, -1.5f)]
    [InlineData(SwipeDir.Right, false, 0f)]
    public void AStepsExclusiveInputTakesOnlyItsSwipe(SwipeDir swipe, bool reported, float x)
    {
        Play.Running();
        PlayerInputHandler input = new PlayerInputHandler();
        input.SetExclusiveInput(SwipeDir.Left);
        bool got = false;
        input.OnExclusiveInputRecieved = dir => got = true;
        input.QueueSwipe(swipe);
        input.ProcessQueueAction(Time.time, Player, null);
        Engine.Run(0.5f);
        Assert.Equal(reported, got);
        Assert.Equal(x, Player.transform.position.x, 3);
        Assert.Equal(0f, Player.transform.position.y, 1);
    }

    /// <summary>A jump waits in the queue 0.4 s at most; one that waited longer is dropped.</summary>
    [Fact]
    public void AQueuedJumpExpiresAfterItsWindow()
    {
        Play.Running();
        PlayerInputHandler input = new PlayerInputHandler();
        input.QueueSwipe(SwipeDir.Up);
        Engine.Run(0.5f);
        input.ProcessQueueAction(Time.time, Player, null);
        Engine.Run(0.3f);
        Assert.Equal(0f, Player.transform.position.y, 1);
    }

    /// <summary>The callback a screen gives with its step runs once when the step ends, which is recorded once.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AStepsCallbackRunsOnceWhenItEnds(bool destroySelf)
    {
        UserInfo user = NewPlayer(GuideType.FirstBattlePrepareFight);
        Transform finite = Play.Find("ButtonFinite").transform;
        int calls = 0;
        Assert.True(PlayerGuideMain.share.InitData(finite, new[] { finite }, GuideType.FirstBattlePrepareFight, () => calls++, destroySelf));
        Engine.Step();
        TapHinted();
        Assert.Equal(1, calls);
        Assert.Equal(1, user.guideInfo[(int)GuideType.FirstBattlePrepareFight].success);
    }
}
