/*
 * Plays runs to their end through Play's helpers and checks the pause menu, the revive offer, the
 * endless and campaign results, and the in-run side mission. The local Running wrapper sets the
 * diamonds before the run and makes the player invulnerable, so the test decides when the run
 * ends. Die removes that protection and deals the whole HP, after which the revive panel or the
 * results appear. Card and Items turn result cards and the profile's four balances into values
 * that can be compared, with a card's item id minus one indexing Items. Outcomes are read from
 * GameScore, GameDataMng.BattleInfo, the live profile and the saved copy from Play.Saved.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The run's end: pause, relive, the endless and campaign results, the side mission.</summary>
public class ResultTests
{
    /// <summary>
    /// Read from PlayerShoot.instance on each use, so it follows the player of a restarted run.
    /// </summary>
    static PlayerShoot Player { get { return PlayerShoot.instance; } }

    /// <summary>A player past the guide with these diamonds starts an endless run (stage 0) or that
    /// campaign stage from its prepare screen, and runs at full speed.</summary>
    static UserInfo Running(int diamonds = 120, int stage = 0)
    {
        // The ready callback sets the diamonds before Play.Running builds the run.
        UserInfo user = Play.Running(u => u.Diamond = diamonds, stage);
        // Kept from the enemies' hits, so only the test ends the run.
        Player.Invulnerable = true;
        return user;
    }

    /// <summary>All the HP lost at once, and the death animation played out.</summary>
    static void Die()
    {
        // Invulnerability is lifted first, or the hit would not end the run; damage equal to
        // GameScore.Hp empties it in one blow.
        Player.Invulnerable = false;
        Player.OnDamage(GameScore.Hp);
        // 1.8 s covers the death animation, after which the revive or result panel is up.
        Engine.Run(1.8f);
    }

    /// <summary>Runs frames until the condition holds, at most that many seconds.</summary>
    static void RunUntil(System.Func<bool> done, float seconds)
    {
        // Frames are taken at 30 a second, as in Play.RunQuiet, so 15 s allows up to 450 steps.
        // The loop stops as soon as done holds, and the assertion fails if it never does.
        for (int i = 0; i < seconds * 30 && !done(); i++)
        {
            Engine.Step();
        }
        Assert.True(done());
    }

    /// <summary>What a card shows, as the item and amount it stands for.</summary>
    static KeyValuePair<int, int> Card(string group)
    {
        // The card's image sprite is matched to the ItemConfig entry with that Image, whose key is
        // the item id; First throws if no item uses that sprite.
        string sprite = Play.Find(group + "/image").GetComponent<UISprite>().spriteName;
        int item = GameDataMng.GameInfo.ItemConfig.First(i => i.Value.Image == sprite).Key;
        return new KeyValuePair<int, int>(item, int.Parse(Play.Label(group + "/number")));
    }

    static int[] Items(UserInfo user)
    {
        // Ordered gold, diamonds, energy, crystal balls, so callers index it with a card's item id
        // minus one.
        return new[] { user.Gold, user.Diamond, user.AddtionalEnergy, user.CrystalBall };
    }

    static void AssertOneEnergySpentAndTheRunStartedAgain(int energy)
    {
        // One energy is gone and its time is saved, the run scene is loaded again at normal speed,
        // and 4 s later the player is running past 10 m.
        Assert.Equal(energy - 1, EnergyHelper.Energy);
        Assert.Equal(GameDataMng.UserInfo.LastEnergyTime, Play.Saved().LastEnergyTime);
        Assert.Equal("ShootLevel_2_1", Engine.SceneName);
        Assert.Equal(1f, Time.timeScale);
        Engine.Run(4f);
        Assert.Equal(PlayerShoot.PlayerStatus.Running, Player.status);
        Assert.True(GameScore.Mileage > 10f);
    }

    /// <summary>
    /// Pause stops time, input, the gun sound and the pause button, and resume counts down about 3
    /// s before the run goes on. Escape pauses again, MainMenu goes to the prepare screen, and no
    /// errors are logged.
    /// </summary>
    [Fact]
    public void PauseFreezesTheRunAndResumeCountsDownThenRunsOnAndASecondPauseLeavesForTheStation()
    {
        Running();
        AudioSource gun = Arsenal.instance.GetCurrentWeapon().GetComponent<AudioSource>();
        Assert.True(gun.isPlaying);
        Play.Click("ButtonPause");
        Engine.Step();
        Assert.Equal(0f, Time.timeScale);
        Assert.False(ShooterInput.Instance.AcceptInput);
        Assert.False(gun.isPlaying);
        Assert.False(Play.Find("ButtonPause").GetComponent<BoxCollider>().enabled);
        float mileage = GameScore.Mileage;
        // Frames still run while timeScale is 0, and the mileage must not move.
        Engine.Run(1f);
        Assert.Equal(mileage, GameScore.Mileage);

        Play.Click("Button - Resume");
        Engine.Step();
        Assert.Null(Play.Find("Button - Resume"));
        Assert.True(Play.Find("NumberThree").GetComponent<UISprite>().enabled);
        // Still paused at 2.5 s and running by 3 s, so the countdown ends in between.
        Engine.Run(2.5f);
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(ShooterInput.Instance.AcceptInput);
        Assert.True(Play.Find("ButtonPause").GetComponent<BoxCollider>().enabled);
        Engine.Run(1f);
        Assert.True(GameScore.Mileage > mileage + 10f);

        // Escape opens the pause as well; two steps let the key be read and the menu appear.
        Input.PressKey(KeyCode.Escape);
        Engine.Step();
        Engine.Step();
        Assert.Equal(0f, Time.timeScale);
        Play.Click("Button - MainMenu");
        Engine.Step();
        Assert.Equal("MainMenu", Engine.SceneName);
        // Leaving from the pause restores timeScale for the menu.
        Assert.Equal(1f, Time.timeScale);
        Engine.Run(0.5f);
        Assert.NotNull(Play.Find("BtnStartGame"));
        // BtnBack on the prepare screen goes back to the mode choice.
        Play.Click("BtnBack");
        Assert.NotNull(Play.Find("ButtonInfinite"));
        Assert.Empty(Debug.Errors);
    }

    /// <summary>
    /// Restart from the pause behaves like the results' restart: one energy spent, saved, and the
    /// run started again.
    /// </summary>
    [Fact]
    public void RestartFromThePauseSpendsOneEnergySavesAndRunsAgain()
    {
        Running();
        int energy = EnergyHelper.Energy;
        Play.Click("ButtonPause");
        Engine.Step();
        Play.Click("Button - Restart");
        Engine.Step();
        AssertOneEnergySpentAndTheRunStartedAgain(energy);
    }

    /// <summary>
    /// With 25 diamonds the first revive costs 10, leaving 15, which is saved; two revives remain
    /// and the next costs 20. Mileage is kept, the panel closes, a countdown runs, and the player
    /// comes back with 3 HP.
    /// </summary>
    [Fact]
    public void ReviveSpendsThePricePutsThePlayerBackAndRunsOnAfterTheCountdown()
    {
        UserInfo user = Running(25);
        Die();
        Assert.Equal("x10复活", Play.Label("Button - Relive/Label"));
        Assert.Equal("本局剩余3次复活机会", Play.Label("Label - Hit"));
        Assert.Equal("25", Play.Label("Diamond"));
        float mileage = GameScore.Mileage;

        Play.Click("Button - Relive");
        Assert.Equal(15, user.Diamond);
        Assert.Equal(15, Play.Saved().Diamond);
        Assert.Equal(2, GameDataMng.BattleInfo.ReviveTime);
        Assert.Equal(20, GameDataMng.BattleInfo.GetRevivePrice());
        Assert.Equal(mileage, GameScore.Mileage);
        Engine.Step();
        Assert.Null(Play.Find("Panel - Relive(Clone)"));
        Assert.True(Play.Find("NumberThree").GetComponent<UISprite>().enabled);
        Engine.Run(3.2f);
        Assert.Equal(PlayerShoot.PlayerStatus.Running, Player.status);
        Assert.Equal(3f, GameScore.Hp);
        Engine.Run(2f);
        Assert.True(GameScore.Mileage > mileage + 10f);
        Assert.Null(Play.Find("Panel - Final(Clone)"));
        Assert.Empty(Debug.Errors);
    }

    /// <summary>While the player dies the skill buttons are covered: a grenade pressed then lands on
    /// the cover, and the relive offer still comes.</summary>
    [Fact]
    public void ACoveredGrenadeButtonTakesNoPressWhileThePlayerDies()
    {
        // Play.Running is called directly, so the player is not made invulnerable and the damage
        // kills at once.
        Play.Running(user => user.userItems = new Dictionary<int, int> { { (int)SkillDB.SkillEnum.Skill_HandGrenade, 3 } });
        Player.OnDamage(GameScore.Hp);
        // One step into the death, the grenade button is covered and Commands.Click reports no
        // click.
        Engine.Step();
        Assert.False(Commands.Click("ButtonSkillMiddle"));
        Engine.Run(1.8f);
        Assert.Equal(PlayerShoot.PlayerStatus.Finish, Player.status);
        Assert.NotNull(Play.Find("Panel - Relive(Clone)"));
    }

    /// <summary>Quitting or letting the countdown run out leads to the results, which pay the run once.</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LeavingTheReviveLeadsToTheResultsWhichPayTheRunOnce(bool quit)
    {
        // With quit the results are up by 3.4 s; without it they come only after the revive
        // countdown, between 3.4 and 3.9 s. Five more seconds on the results must not pay again:
        // gold rises once by GameScore.totalGold, and the 120 diamonds are untouched.
        UserInfo user = Running();
        int gold = user.Gold;
        Die();
        if (quit)
        {
            Play.Click("Button - Quit");
        }
        Engine.Run(3.4f);
        Assert.Equal(quit, Play.Find("Panel - Final(Clone)") != null);
        Engine.Run(0.5f);
        Assert.NotNull(Play.Find("Panel - Final(Clone)"));
        Assert.Null(Play.Find("Panel - Relive(Clone)"));
        Engine.Run(5f);
        Assert.Equal(gold + GameScore.totalGold, user.Gold);
        Assert.Equal(120, user.Diamond);
    }

    [Fact]
    public void EndlessResultsShowTheRunAddItToTheProfileGiveOneSavedCardAndRestart()
    {
        UserInfo user = Running(0);
        // A low best mileage and last score against a high best score, so the run's mileage and
        // score replace the first two but not the third.
        user.SingleStageMileage = 5;
        user.rankInfos[0].ScoreHistory = 100000;
        user.rankInfos[0].Score = 7;
        Engine.Run(1f);
        // The score is fixed at 12 so the sums below are known.
        GameScore.Score = 12;
        int gold = user.Gold;
        Die();

        int mileage = (int)GameScore.Mileage;
        Assert.Equal("12", Play.Label("LabelScore"));
        Assert.Equal(mileage.ToString(), Play.Label("Panel - Final(Clone)/AnchorScale/Label - Mileage"));
        Assert.Equal(mileage.ToString(), Play.Label("AchieveDiamond/LabelNumber"));
        Assert.Equal("12", Play.Label("DiamondBox/LabelNumber"));
        // The payout is mileage plus score in gold: for example, 300 m and a score of 12 give 312.
        Assert.Equal((mileage + 12).ToString(), Play.Label("Sprite - Score/Label"));
        Assert.Equal(gold + mileage + 12, user.Gold);
        Assert.Equal(user.Gold, Play.Saved().Gold);
        Assert.Equal(mileage, Play.Saved().SingleStageMileage);
        Assert.Equal(100000, Play.Saved().rankInfos[0].ScoreHistory);
        Assert.Equal(mileage + 12, Play.Saved().rankInfos[0].Score);
        // Restart appears only after a card is taken.
        Assert.Null(Play.Find("Button - Restart"));

        int[] before = Items(user);
        // One card is free and comes from table 1001; its amount is added to the matching balance,
        // both live and saved.
        Play.Click("GiftGroup2/Button");
        KeyValuePair<int, int> card = Card("GiftGroup2");
        Assert.Contains(card.Value, GameDataMng.GameInfo.DrawConfigs[1001].itemNums);
        int[] after = Items(user);
        before[card.Key - 1] += card.Value;
        Assert.Equal(before, after);
        Assert.Equal(after, Items(Play.Saved()));
        // The other cards turn grey, and picking one of them pays nothing.
        Assert.Equal(Color.gray, Play.Find("GiftGroup1/card1").GetComponent<UITexture>().color);
        Play.Click("GiftGroup3/Button");
        Assert.Equal(after, Items(user));
        Assert.Null(Play.Find("Button - GetAll"));

        int energy = EnergyHelper.Energy;
        Play.Click("Button - Restart");
        Engine.Step();
        AssertOneEnergySpentAndTheRunStartedAgain(energy);
    }

    /// <summary>All three cards from table 1003 cost 10 diamonds; with fewer nothing is spent and a card may still be picked.</summary>
    [Theory]
    [InlineData(10)]
    [InlineData(9)]
    public void AllThreeCardsCostTenDiamonds(int diamonds)
    {
        // With 10 diamonds, GetAll takes all of them and pays all three cards from table 1003.
        // With 9, nothing changes, a shortage prompt shows, and a single free card can still be
        // picked.
        UserInfo user = Running(0);
        Die();
        user.Diamond = diamonds;
        int[] items = Items(user);
        Play.Click("Button - GetAll");
        if (diamonds < 10)
        {
            Assert.Equal(items, Items(user));
            Assert.Equal("钻石不足", Play.Label("Label - Confirm"));
            Play.Click("Button - Confirm");
            Play.Click("GiftGroup1/Button");
            Assert.NotEqual(items, Items(user));
            return;
        }
        // items[1] is the diamonds.
        items[1] -= 10;
        foreach (string group in new[] { "GiftGroup1", "GiftGroup2", "GiftGroup3" })
        {
            KeyValuePair<int, int> card = Card(group);
            Assert.Contains(card.Value, GameDataMng.GameInfo.DrawConfigs[1003].itemNums);
            items[card.Key - 1] += card.Value;
        }
        Assert.Equal(items, Items(user));
        Assert.NotNull(Play.Find("Button - Restart"));
        Play.Click("Button - MainMenu");
        Engine.Run(0.5f);
        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.NotNull(Play.Find("ButtonInfinite"));
    }

    /// <summary>
    /// Each upgrade button on the endless results loads the menu at its own screen.
    /// </summary>
    [Theory]
    [InlineData("Button - WeaponUpgrade", "StateWeapon")]
    [InlineData("Button - RoleUpgrade", "StateCharacterUp")]
    [InlineData("Button - SkateUpgrade", "StateSkate")]
    public void UpgradeShortcutsOnTheResultsOpenTheirMenuScreen(string button, string screen)
    {
        Running(0);
        Die();
        Play.Click(button);
        Engine.Run(0.5f);
        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.Equal(screen, UIStateManager.share.mStateCurrent.GetType().Name);
    }

    /// <summary>Mileage levels: up to 1500 m is 1, ..., over 12000 m is 6; a run of 0 m is level 1.</summary>
    [Theory]
    [InlineData(0, 1)]
    [InlineData(1501, 2)]
    [InlineData(12001, 6)]
    public void TheResultsGradeThePlayerByTheRunsMileage(int mileage, int level)
    {
        Running(0);
        // The final state is entered directly with the mileage set, without a death.
        ShootManager.instance.gameStatus = ShootStatus.Idle;
        GameScore.Mileage = mileage;
        GSStateManager.Share.ToFinal();
        Engine.Step();
        // The grade is set on entering the final state, one step later.
        Assert.Equal(level, GameDataMng.UserInfo.Level);
    }

    /// <summary>Revives cost 10, 20, 40 diamonds; none is offered past three or when diamonds fall short.</summary>
    [Theory]
    [InlineData(1, 40, true)]
    [InlineData(1, 39, false)]
    [InlineData(0, 1000, false)]
    public void RevivesLeftAndTheirPriceDecideWhetherOneIsOffered(int revivesLeft, int diamonds, bool offered)
    {
        // The price doubles with each revive used: 10, 20, then 40 with one left. So 40 diamonds
        // buy it and 39 do not, and with none left even 1000 lead to the results. Paying exactly
        // the price leaves 0.
        UserInfo user = Running(diamonds);
        GameDataMng.BattleInfo.ReviveTime = revivesLeft;
        Die();
        Assert.Equal(offered, Play.Find("Panel - Relive(Clone)") != null);
        Assert.Equal(!offered, Play.Find("Panel - Final(Clone)") != null);
        if (offered)
        {
            Assert.Equal("x" + diamonds + "复活", Play.Label("Button - Relive/Label"));
            Play.Click("Button - Relive");
            Assert.Equal(0, user.Diamond);
            Assert.Equal(revivesLeft - 1, GameDataMng.BattleInfo.ReviveTime);
        }
    }

    /// <summary>The G36's first revive is free: nothing is spent, even when the diamonds no longer cover the price.</summary>
    [Theory]
    [InlineData(10)]
    [InlineData(0)]
    public void TheFirstReviveWithTheG36IsFree(int diamondsAtTheClick)
    {
        UserInfo user = Running(10);
        // Weapon 3 is given and made the main weapon before the death, so the free offer shows in
        // place of a price.
        user.userWeapons[3] = WeaponInfo.Create(3);
        user.MainWeapon = 3;
        Die();
        Assert.NotNull(Play.Find("LabelFree"));
        Assert.Null(Play.Find("Button - Relive/Label"));
        // The diamonds are changed after the panel shows; the free revive still spends none, even
        // at 0.
        user.Diamond = diamondsAtTheClick;
        Play.Click("Button - Relive");
        Assert.Equal(diamondsAtTheClick, user.Diamond);
        Assert.Equal(2, GameDataMng.BattleInfo.ReviveTime);
        // The free revive is used up, and it counts as one of the revives.
        Assert.False(GameRuntimeData.freeRevive);
        Engine.Run(3.2f);
        Assert.Equal(PlayerShoot.PlayerStatus.Running, Player.status);
    }

    /// <summary>A revive steps back 10 m, then a metre at a time until nothing that hits the player
    /// stands within 2 m ahead: the player comes back that far before an obstacle.</summary>
    [Fact]
    public void ARevivedPlayerComesBackClearOfTheObstacleAhead()
    {
        Running();
        Die();
        // An oil barrel is placed 9 m behind vpPosition. RunQuiet(0) runs no frame but clears
        // every other barrier and pickup, so only the barrel decides where the revive stops.
        BarrierData data = Database.instance.barrierDB.getBarrierData("Barrel_Oil");
        Vector3 at = MapLoop.instance.vpPosition + Vector3.back * 9;
        GameObject barrel = (GameObject)Object.Instantiate(Resources.Load<GameObject>(data.prefab), at, Quaternion.identity);
        barrel.GetComponent<Barrier>().barrierData = data;
        Play.RunQuiet(0f, new[] { barrel });
        Play.Click("Button - Relive");
        // This is the gap from the player to the front of the barrel's first attack box. It is at
        // least 2 m by the rule and under 3 m, since the player moves back a metre at a time.
        float ahead = barrel.GetComponent<Barrier>().m_attackBoxes[0].GetComponent<Collider>().bounds.min.z - Player.transform.position.z;
        Assert.InRange(ahead, 2f, 3f);
    }

    [Fact]
    public void ADistanceStageEndsAtItsTargetAndTheResultsPayTheFirstClearKeepTheStarsAndOpenTheNextStage()
    {
        // Stage 3 has a distance mission, and its target counter shows the current mileage.
        UserInfo user = Running(0, 3);
        StageFiniteMissionConfig mission = GameDataMng.GameInfo.StageFiniteMissionConfigs[3];
        Assert.Equal("Distance", mission.conditionType);
        Assert.Equal("X " + (int)GameScore.Mileage, Play.Label("GSStageMission/Label1"));
        int gold = user.Gold;
        // Mileage is set 10 m short of three stars, which a full-speed player covers within a
        // second (30 frames).
        GameScore.Mileage = mission.starThree - 10;
        RunUntil(() => GSStageMission.Share.GetMissionNumber() >= mission.starThree, 1f);
        // The mission number stops at starThree rather than running past it.
        Assert.Equal(mission.starThree, GSStageMission.Share.GetMissionNumber());
        Assert.Null(Play.Find("Panel - MissionSituation(Clone)"));
        // The results come only after about 4 s.
        Engine.Run(4.1f);

        Assert.Equal("通关成功", Play.Label("Success"));
        Assert.Equal(mission.description, Play.Label("MissionDesignation"));
        // First clear: 400 gold and 1 diamond from 0, stage 3 flagged, stage 4 unlocked, and stage
        // 5 still locked.
        Assert.Equal("400", Play.Label("FirstReward"));
        Assert.Equal("1", Play.Label("SecondReward"));
        Assert.Equal(1, user.Diamond);
        Assert.Equal(1, user.StageMission[3].Flag);
        Assert.Equal(1, user.StageMission[4].locked);
        Assert.Equal(0, user.StageMission[5].locked);

        Play.Click("GiftGroup1/Button");
        KeyValuePair<int, int> card = Card("GiftGroup1");
        Assert.Contains(card.Value, GameDataMng.GameInfo.DrawConfigs[1001].itemNums);
        // Gold is 400 plus the card's amount only when the card is gold.
        Assert.Equal(gold + 400 + (card.Key == (int)ItemTypeEnum.ITEMSTYPE_GOLD ? card.Value : 0), user.Gold);
        Assert.True(Play.Saved().StageMission[3].firstRewarded);
        Assert.Equal(user.Gold, Play.Saved().Gold);
        Assert.Equal(3, Play.Saved().StageMission[3].star);
        Assert.NotNull(Play.Find("LabelRestart"));

        Play.Click("ButtonConfirm");
        Engine.Run(0.5f);
        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.Equal("StateStage", UIStateManager.share.mStateCurrent.GetType().Name);
        // Stage 3 sits at Reward2 on the stage map (stage minus one, as Play.StartRun picks it)
        // and shows three stars.
        Assert.Equal("StageFiniteStar", Play.Find("Reward2/ThreeStar/star3").GetComponent<UISprite>().spriteName);
        Assert.Empty(Debug.Errors);
    }

    /// <summary>Stage 1 cleared, restarted from its results (one energy) and cleared again: the first-clear reward is paid once.</summary>
    [Fact]
    public void TheFirstClearRewardIsPaidOnceAndTheResultsRestartTheStage()
    {
        UserInfo user = Running(0, 1);
        int gold = user.Gold;
        // Counting 15 enemies clears stage 1. Both results leave gold up by only 300 and diamonds
        // at 1 overall, and the first-reward sprite shows only the first time.
        for (int run = 0; run < 2; run++)
        {
            GSStageMission.Share.MissionCount("Enemy", 15);
            Engine.Run(4.1f);
            Assert.Equal(run == 0, Play.Find("SpriteFirstReward") != null);
            Assert.Equal(gold + 300, user.Gold);
            Assert.Equal(1, user.Diamond);
            int energy = EnergyHelper.Energy;
            // Restart costs one energy, and 3.6 s gets past the start; invulnerability is set
            // again for the new player.
            Play.Click("Button - Restart");
            Engine.Run(3.6f);
            Assert.Equal(energy - 1, EnergyHelper.Energy);
            Assert.Equal(PlayerShoot.PlayerStatus.Running, Player.status);
            Player.Invulnerable = true;
        }
    }

    /// <summary>A campaign run quit at the revive: the failure screen shows the task and leads on.</summary>
    [Theory]
    [InlineData("Button - WeaponUpgrade", "StateWeapon")]
    [InlineData("Button - RoleUpgrade", "StateCharacterUp")]
    [InlineData("Button - Return", "StateStage")]
    [InlineData("Button - Playagain", null)]
    public void TheMissionFailureShowsTheTaskAndLeadsToUpgradesReturnOrReplay(string button, string screen)
    {
        // Stage 2 quit at the revive shows its failure screen with the task's description. Each
        // button loads its menu screen, while Playagain reloads the run for one energy.
        Running(120, 2);
        Die();
        Play.Click("Button - Quit");
        Engine.Step();
        Assert.Equal(GameDataMng.GameInfo.StageFiniteMissionConfigs[2].description, Play.Label("MissionFail/Label1"));
        int energy = EnergyHelper.Energy;
        Play.Click(button);
        Engine.Run(0.5f);
        if (screen == null)
        {
            Assert.Equal("ShootLevel_2_1", Engine.SceneName);
            Assert.Equal(energy - 1, EnergyHelper.Energy);
            return;
        }
        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.Equal(screen, UIStateManager.share.mStateCurrent.GetType().Name);
    }

    /// <summary>A campaign run whose player falls after the third star: quitting the revive
    /// completes the mission instead of failing it.</summary>
    [Fact]
    public void QuittingTheReviveAfterTheThirdStarCompletesTheMission()
    {
        Running(120, 1);
        // The same count that clears stage 1 in the first-clear test.
        GSStageMission.Share.MissionCount("Enemy", 15);
        Die();
        Play.Click("Button - Quit");
        Engine.Step();
        Assert.Null(Play.Find("Panel - MissionFailure(Clone)"));
        Assert.NotNull(Play.Find("Panel - MissionSituation(Clone)"));
    }

    /// <summary>Each new map brings a side mission when none is shown; kills count on it until it finishes.</summary>
    [Fact]
    public void ANewMapBringsASideMissionThatCountsAndFinishes()
    {
        Running();
        // The side mission shows on m_panelMission, hidden at first and shown within 15 s of
        // running.
        GameObject popup = GSPanelMain.instance.m_panelMission;
        Assert.False(popup.activeSelf);
        RunUntil(() => popup.activeSelf, 15f);
        MissionInfo mission = GameDataMng.BattleInfo.CurrentMission;
        Assert.Equal(mission.GetDesc(), Play.Label("MissionName"));
        Assert.Equal("0/" + mission.GetTarget(), Play.Label("MissionNumber"));

        // One count shows as 1 of the target; the full target then finishes it, the finish shows
        // within about a second, and 3 s later the popup hides with CurrentMission cleared.
        GameRuntimeData.SetDailyMission(mission.GetCondition(), 1);
        Assert.Equal("1/" + mission.GetTarget(), Play.Label("MissionNumber"));
        GameRuntimeData.SetDailyMission(mission.GetCondition(), mission.GetTarget());
        Engine.Run(1.1f);
        Assert.NotNull(Play.Find("MissionFinish"));
        Engine.Run(3f);
        Assert.False(popup.activeSelf);
        Assert.Null(GameDataMng.BattleInfo.CurrentMission);

        // The next map brings another within 12 s, and closing it clears it too.
        RunUntil(() => popup.activeSelf, 12f);
        Assert.NotNull(GameDataMng.BattleInfo.CurrentMission);
        Play.Click("ButtonClose");
        Assert.False(popup.activeSelf);
        Assert.Null(GameDataMng.BattleInfo.CurrentMission);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TheSideMissionIsDrawnFromEveryRunMission()
    {
        Running();
        GameObject popup = GSPanelMain.instance.m_panelMission;
        HashSet<int> drawn = new HashSet<int>();
        // Each activation of the popup draws a mission. Over 200 draws, the set of ids must be
        // exactly those of GetMission(1), with none from outside it.
        for (int i = 0; i < 200; i++)
        {
            popup.SetActive(true);
            drawn.Add(GameDataMng.BattleInfo.CurrentMission.ID);
            popup.SetActive(false);
        }
        Assert.Equal(GameRuntimeData.GetMission(1).Select(m => m.id).OrderBy(id => id), drawn.OrderBy(id => id));
    }

    /// <summary>Every draw is a row of the table; over many draws each row comes about as often as its weight says.</summary>
    [Fact]
    public void DrawsFollowTheTablesWeights()
    {
        const int table = 1001;
        DrawConfig config = GameDataMng.GameInfo.DrawConfigs[table];
        int[] counts = new int[config.weights.Count];
        for (int n = 0; n < 10000; n++)
        {
            int item = 0;
            // Each draw must match a row by both item and amount, or First throws.
            int amount = Utility.Draw(table, ref item);
            int row = Enumerable.Range(0, counts.Length).First(i => config.itemIds[i] == item && config.itemNums[i] == amount);
            counts[row]++;
        }
        int total = config.weights.Sum();
        for (int i = 0; i < counts.Length; i++)
        {
            // The allowed range is ±300 around 10000·weight/total, using integer division: a
            // weight of 1 in a total of 4 expects 2500 and allows 2200 to 2800.
            Assert.InRange(counts[i], 10000 * config.weights[i] / total - 300, 10000 * config.weights[i] / total + 300);
        }
    }
}
