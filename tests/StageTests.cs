/*
 * Exercises choosing a run: the endless prepare screen's item shop and start button, the endless
 * station list, the campaign maps with their stars and locks, the stage prepare screen and the
 * star rewards. Helpers edit GameDataMng.UserInfo before screens open (Progress, NoEnergy). Others
 * read results back from widgets (Rows, Text), from the saved profile (Play.Saved, SavedEnergy) or
 * from the engine (AskedForRun). A run counts as started either when the level scene is loaded or
 * when a logged error names it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Choosing a run: endless prepare, the station, the campaign, star rewards (choose mode: MenuTests).</summary>
public class StageTests
{
    /// <summary>Opens the first stages with these stars; the rest stay closed.</summary>
    static void Progress(params int[] stars)
    {
        // Stage i+1 gets stars[i] and locked set to 1. For example, Progress(3, 1, 2) sets stages
        // 1 to 3 with 3, 1 and 2 stars, and stages past the array are left unchanged.
        for (int i = 0; i < stars.Length; i++)
        {
            GameDataMng.UserInfo.StageMission[i + 1].locked = 1;
            GameDataMng.UserInfo.StageMission[i + 1].star = stars[i];
        }
    }

    static void NoEnergy()
    {
        // Setting the last energy time to now makes the recovered part zero in the formula
        // SavedEnergy uses. Zeroing the extra energy then leaves none at all.
        GameDataMng.UserInfo.LastEnergyTime = ServerTime.CurrentSecond;
        GameDataMng.UserInfo.AddtionalEnergy = 0;
    }

    static bool AskedForRun()
    {
        return Engine.SceneName == "ShootLevel_2_1" || Debug.Errors.Any(e => e.Contains("ShootLevel_2_1"));
    }

    static List<GameObject> Rows(string grid)
    {
        // Only active children are kept, in transform order, so list indexes match the visible
        // cards.
        return Play.Find(grid).transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeSelf).ToList();
    }

    static string Text(GameObject row, string name)
    {
        return row.FindChildWidgetByName<UILabel>(name).text;
    }

    /// <summary>The energy of the saved profile.</summary>
    static int SavedEnergy()
    {
        UserInfo saved = Play.Saved();
        // Energy is the whole recovery periods since LastEnergyTime, capped at MaxEnergy, plus
        // AddtionalEnergy. For example, if RecoverSeconds were 300 and 900 seconds had passed, 3
        // recovered plus 2 extra would give 5.
        return System.Math.Min(EnergyHelper.MaxEnergy, (ServerTime.CurrentSecond - saved.LastEnergyTime) / EnergyHelper.RecoverSeconds) + saved.AddtionalEnergy;
    }


    [Fact]
    public void EndlessPrepareSellsItemsAndStartsAnEndlessRun()
    {
        UserInfo user = Play.Home();
        // Counting GameStarted events first lets the end of the test require exactly one more
        // after a single start.
        int events = TalkingDataHelper.Events.Count(e => e.Contains("GameStarted"));
        Play.Click("ButtonInfinite");
        Engine.Run(0.2f);

        List<SkillDB.SkillData> items = GameRuntimeData.GetAllItems();
        List<GameObject> cards = Rows("Grid");
        Assert.Equal(items.Count, cards.Count);
        // Cards follow the order of GetAllItems, so an item's index in that list finds its card.
        GameObject grenade = cards[items.FindIndex(i => i.id == SkillDB.SkillEnum.Skill_HandGrenade)];
        Assert.Equal("skill_handgrenade", grenade.FindChildWidgetByName<UISprite>("Icon").spriteName);
        Assert.Equal("300", Text(grenade, "Price"));
        Assert.Equal("money", grenade.FindChildWidgetByName<UISprite>("Money").spriteName);

        int gold = user.Gold;
        Play.Tap(grenade.FindChildByName("ButtonBuy"));
        Assert.Equal(gold - 300, user.Gold);
        Assert.Equal("1", Text(grenade, "Number"));
        Assert.Equal(1, Play.Saved().userItems[(int)SkillDB.SkillEnum.Skill_HandGrenade]);

        // Four diamonds are too few for the shield, and the refusal leaves its count at 0.
        user.Diamond = 4;
        GameObject shield = cards[items.FindIndex(i => i.id == SkillDB.SkillEnum.Skill_ConsumeShield)];
        Play.Tap(shield.FindChildByName("ButtonBuy"));
        Engine.Step();
        Assert.Equal("钻石不足", Play.Label("Label - Confirm"));
        Assert.Equal("0", Text(shield, "Number"));
        Play.Click("Button - Confirm");

        Play.Click("ButtonStart");
        // Commands.Click returns false right after the first click. Together with energy dropping
        // by exactly one, this shows that the start ran once.
        Assert.False(Commands.Click("ButtonStart"));
        Engine.Run(0.6f);
        Assert.True(AskedForRun());
        Assert.Equal(EnergyHelper.MaxEnergy - 1, EnergyHelper.Energy);
        Assert.Equal(EnergyHelper.MaxEnergy - 1, SavedEnergy());
        Assert.Equal(StageModeType.Infinite, user.StageMode);
        // The endless stage picked in currentRandomStage is unlocked in the config.
        Assert.False(GameDataMng.GameInfo.StageInfiniteMissionConfigs[GameRuntimeData.currentRandomStage].isLocked);
        Assert.Equal(events + 1, TalkingDataHelper.Events.Count(e => e.Contains("GameStarted")));
    }

    [Fact]
    public void StationListsTheEndlessStagesAndSavesTheChoice()
    {
        UserInfo user = Play.Home();
        Play.BackToMenu((int)UIStateId.Stage);

        List<GameObject> cards = Rows("Grid");
        Assert.Equal(GameDataMng.GameInfo.StageInfiniteMissionConfigs.Count, cards.Count);
        // Card 0 is stage 1 and starts out chosen. Card 2 is locked and has no BtnChoose.
        Assert.Equal("第1关", Text(cards[0], "MapNameLabel"));
        Assert.Equal(GameDataMng.GameInfo.StageInfiniteMissionConfigs[1].description, Text(cards[0], "MapDescriptionLabel"));
        Assert.Equal("Stage1", cards[0].FindChildWidgetByName<UITexture>("SpriteMapbg").mainTexture.name);
        Assert.True(cards[0].FindChildByName("SprChoose").activeSelf);
        Assert.False(cards[0].FindChildByName("LockSprite").activeSelf);
        Assert.True(cards[2].FindChildByName("LockSprite").activeSelf);
        Assert.Null(cards[2].FindChildByName("BtnChoose"));

        // Choosing card 1 stores stage 2 in both the live and the saved profile, and moves the
        // SprChoose mark from card 0 to card 1.
        Play.Tap(cards[1].FindChildByName("BtnChoose"));
        Assert.Equal(2, user.StageIdSelected);
        Assert.Equal(2, Play.Saved().StageIdSelected);
        Assert.False(cards[0].FindChildByName("SprChoose").activeSelf);
        Assert.True(cards[1].FindChildByName("SprChoose").activeSelf);

        // BtnStartGame leads to the endless prepare screen with its ButtonStart; from the station
        // again, BtnBack returns home.
        Play.Click("BtnStartGame");
        Assert.NotNull(Play.Find("ButtonStart"));
        Play.BackToMenu((int)UIStateId.Stage);
        Play.Click("BtnBack");
        Assert.NotNull(Play.Find("ButtonInfinite"));
    }

    [Fact]
    public void CampaignShowsStarsAndLocksPagesAndStartsAnOpenStage()
    {
        UserInfo user = Play.Home();
        // Four opened stages with 3, 1, 2 and 0 stars light 3, 1, 2, 0 and 0 stars across Reward0
        // to Reward4. Group4 is locked while Group3 shows its number.
        Progress(3, 1, 2, 0);
        Play.Click("ButtonFinite");
        Engine.Step();

        int[] lit = Enumerable.Range(0, 5).Select(i => Play.Find("Reward" + i).GetComponentsInChildren<UISprite>()
            .Count(s => s.spriteName == "StageFiniteStar")).ToArray();
        Assert.Equal(new[] { 3, 1, 2, 0, 0 }, lit);
        Assert.NotNull(Play.Find("Group3/Num"));
        Assert.Null(Play.Find("Group3/Spritelock"));
        Assert.NotNull(Play.Find("Group4/Spritelock"));
        Assert.Null(Play.Find("Group4/Num"));
        Assert.Null(Play.Find("ButtonLeft"));

        Play.Click("Reward4");
        Engine.Step();
        Assert.Equal("通过第4关后才能解锁本关", Play.Label("Label - Confirm"));
        Play.Click("Button - Confirm");

        // There are three maps: two right clicks reach Map3, where ButtonRight is gone, and two
        // left clicks return to Map1.
        Play.Click("ButtonRight");
        Assert.NotNull(Play.Find("Map2"));
        Assert.Null(Play.Find("Map1"));
        Play.Click("ButtonRight");
        Assert.NotNull(Play.Find("Map3"));
        Assert.Null(Play.Find("ButtonRight"));
        Play.Click("ButtonLeft");
        Play.Click("ButtonLeft");
        Assert.NotNull(Play.Find("Map1"));

        // Reward1 opens stage 2's prepare screen. Its condition text puts starThree in place of X,
        // and the boost costs mission.price gold and shows buyingAmount.
        Play.Click("Reward1");
        Engine.Step();
        Assert.Equal("第2关", Play.Label("Name"));
        StageFiniteMissionConfig mission = GameDataMng.GameInfo.StageFiniteMissionConfigs[2];
        Assert.Equal(mission.description.Replace("X", mission.starThree.ToString()), Play.Label("Condition/Label1"));
        int gold = user.Gold;
        Play.Click("ButtonBuyBoom");
        Assert.Equal(gold - mission.price, user.Gold);
        Assert.Equal(mission.buyingAmount.ToString(), Play.Label("Item/Number"));

        // Starting sets Finite mode, records stage 2 as both the runtime finite id and the
        // selection, and spends one energy.
        Play.Click("ButtonAcquire");
        Engine.Step();
        Assert.True(AskedForRun());
        Assert.Equal(EnergyHelper.MaxEnergy - 1, EnergyHelper.Energy);
        Assert.Equal(StageModeType.Finite, user.StageMode);
        Assert.Equal(2, GameRuntimeData.stageIDFinite);
        Assert.Equal(2, user.StageIdSelected);
        Assert.Equal(EnergyHelper.MaxEnergy - 1, SavedEnergy());
    }

    [Fact]
    public void StarRewardIsClaimedOnceAndShownOnTheDrawScreen()
    {
        UserInfo user = Play.Home();
        // Stage 5 gets 3 stars without being opened, yet the total reads 6 = 3 + 2 + 1.
        Progress(3, 2, 1);
        user.StageMission[5].star = 3;
        Play.Click("ButtonLeft");
        Engine.Run(2f);
        Play.Click("Button - ToStageFinite");
        Engine.Step();

        Assert.Equal("星星数 : 6", Play.Label("StarNumber"));
        List<GameObject> rows = Rows("Grid");
        Assert.Equal(GameDataMng.GameInfo.starFiniteConfig.Count, rows.Count);
        // Row 0 pays 2000 gold once 5 stars are reached, so it can be claimed at 6. Row 1 cannot,
        // and its button's collider is off.
        Assert.Equal("金币X2000", Text(rows[0], "RewardContent"));
        Assert.Equal("累计5个", Text(rows[0], "Condition"));
        Assert.Equal("未能领取", Text(rows[1], "ButtonReward"));
        Assert.False(rows[1].FindChildByName("ButtonReward").GetComponent<Collider>().enabled);

        int gold = user.Gold;
        Play.Tap(rows[0].FindChildByName("ButtonReward"));
        // Claiming adds 2000 gold and marks starRewardInfo[1] as drawn. After returning, the row's
        // button is disabled and gold has not risen again.
        Assert.Equal(gold + 2000, user.Gold);
        Assert.True(Play.Saved().starRewardInfo[1].drawReward);
        Assert.Equal("金币X2000", Play.Label("RewardContent"));
        Assert.Equal("money", Play.Find("Picture").GetComponent<UISprite>().spriteName);

        Play.Click("Button - Return");
        Engine.Step();
        Assert.Equal("已领取", Text(Rows("Grid")[0], "ButtonReward"));
        Assert.False(Rows("Grid")[0].FindChildByName("ButtonReward").GetComponent<Collider>().enabled);
        Assert.Equal(gold + 2000, user.Gold);
    }

    /// <summary>Both start buttons: no energy gives the message and the button stays usable; then one run costs one energy.</summary>
    [Theory]
    [InlineData("Prepare", "ButtonStart", "体力不足")]
    [InlineData("StagePrepare", "IntoGame", "您的体力不足")]
    public void StartWithoutEnergySaysSoAndWorksOnceEnergyIsBack(string screen, string button, string message)
    {
        UserInfo user = Play.Home();
        NoEnergy();
        // Each prepare screen is opened directly while energy is zero; each start button shows its
        // own message and starts no run.
        if (screen == "Prepare")
        {
            UIStateManager.share.ToStatePrepare();
        }
        else
        {
            UIStateManager.share.ToStagePrepare();
        }
        Engine.Step();

        Play.Click(button);
        Engine.Run(0.6f);
        Assert.Equal(message, Play.Label("Label - Confirm"));
        Assert.False(AskedForRun());
        Play.Click("Button - Confirm");

        // One extra energy is enough to start, and after the run starts energy is 0 because
        // NoEnergy left nothing to recover.
        user.AddtionalEnergy = 1;
        Play.Click(button);
        Engine.Run(0.6f);
        Assert.True(AskedForRun());
        Assert.Equal(0, EnergyHelper.Energy);
    }

    [Fact]
    public void FreeEnergyEffectIsUsedInsteadOfEnergy()
    {
        UserInfo user = Play.Home();
        // Skill_EnergyFree as the random skill is used up by the start: energy stays at MaxEnergy
        // and randomSkillID returns to Skill_Invalid.
        user.randomSkillID = SkillDB.SkillEnum.Skill_EnergyFree;
        Play.Click("ButtonInfinite");
        Play.Click("ButtonStart");
        Engine.Run(0.6f);
        Assert.True(AskedForRun());
        Assert.Equal(EnergyHelper.MaxEnergy, EnergyHelper.Energy);
        Assert.Equal(SkillDB.SkillEnum.Skill_Invalid, user.randomSkillID);
    }

    /// <summary>With stages past the third map, "next map" stops at the third.</summary>
    [Fact]
    public void NextMapStopsAtTheLastMap()
    {
        UserInfo user = Play.Home();
        // Stage 31 is added to both the config and the profile with stageMapFinite at 3. The
        // finally block removes it from GameInfo so later tests do not see it.
        GameDataMng.GameInfo.StageFiniteConfigs.Add(31, new StageFiniteConfig { stageID = 31 });
        user.StageMission[31] = new StageMissionInfo { stageId = 31 };
        user.stageMapFinite = 3;
        try
        {
            Play.Click("ButtonFinite");
            Play.Click("ButtonRight");
            Play.Click("Reward0");
            Engine.Step();
            // ButtonRight does not leave map 3, and its Reward0 is refused with the message naming
            // stage 20.
            Assert.Equal("通过第20关后才能解锁本关", Play.Label("Label - Confirm"));
        }
        finally
        {
            GameDataMng.GameInfo.StageFiniteConfigs.Remove(31);
        }
    }

    /// <summary>Back from a run the campaign opens on the saved map, a screen down when the progress is in its second half.</summary>
    [Theory]
    [InlineData(1, 1, 0f)]
    [InlineData(2, 16, -640f)]
    public void CampaignOpensAtTheProgress(int map, int openStages, float y)
    {
        Play.Home();
        // Progress(new int[n]) opens the first n stages with zero stars. With 16 on map 2 the grid
        // sits at y = -640, and with 1 on map 1 it stays at 0.
        Progress(new int[openStages]);
        GameDataMng.UserInfo.stageMapFinite = map;
        Play.BackToMenu((int)UIStateId.Challenge);
        Assert.NotNull(Play.Find("Map" + map));
        Assert.Equal(y, Play.Find("UIGrid").transform.localPosition.y);
    }

    /// <summary>Below 1000 an item (the claim test above), 1000s a role with its costume, 3000s a skate, else a weapon.</summary>
    [Theory]
    [InlineData(1002)]
    [InlineData(3002)]
    [InlineData(4002)]
    public void StarRewardGrantsByIdKind(int rewardId)
    {
        Play.Home();
        // Ten stages with three stars each set 30 stars before the reward screen opens.
        Progress(Enumerable.Repeat(3, 10).ToArray());
        UIStateManager.share.ToStateStarReward();
        Engine.Step();

        StarRewardConfig config = GameDataMng.GameInfo.starFiniteConfig[rewardId];
        // The row is found by its content text, name + X + amount, which is built the same way as
        // the label checked at the end.
        GameObject row = Rows("Grid").First(r => Text(r, "RewardContent") == config.name + "X" + config.rewardAmount);
        Play.Tap(row.FindChildByName("ButtonReward"));

        UserInfo saved = Play.Saved();
        // The id range picks the grant: under 2000 unlocks role 2 with costume 3000, under 4000
        // unlocks skate 2 at level 1, and anything higher adds weapon key 2.
        if (rewardId < 2000)
        {
            Assert.True(saved.userRoles[2].IsUnLock());
            Assert.True(saved.costumeList[3000]);
        }
        else if (rewardId < 4000)
        {
            Assert.True(saved.SkateInfos[2].isUnlock);
            Assert.Equal(1, saved.SkateInfos[2].level);
        }
        else
        {
            Assert.True(saved.userWeapons.ContainsKey(2));
        }
        Assert.Equal(config.name + "X" + config.rewardAmount, Play.Label("RewardContent"));
    }
}
