/*
 * Drives whole runs frame by frame and checks what the scene, the map, the player and the HUD do
 * as a result. Play.StartRun or Play.Running sets up a run. Engine.Step and Engine.Run advance
 * time, Commands.Swipe feeds input, and the asserts read shared singletons such as
 * PlayerShoot.instance, GameScore, MapManager.Share, GSPanelMain.instance and the pools. The
 * CatmullRomSpline and LaneState tests build those objects directly and advance no frames. Most
 * run tests end by requiring Debug.Errors to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>The run: the battle scene, the map, the player and the HUD.</summary>
public class RunTests
{
    /// <summary>
    /// Reads the singleton on every access, so it always gives the current player; before the
    /// player is spawned it can be null, which the start-of-run loop checks for.
    /// </summary>
    static PlayerShoot Player { get { return PlayerShoot.instance; } }

    static int Hearts()
    {
        // HpList has one entry per heart slot, so counting all of it gives the maximum; only
        // entries whose icon is active are hearts still left.
        return GSPanelMain.instance.HpList.Count(h => h.showedIcon.activeSelf);
    }

    /// <summary>A box with HP on the enemies' hit layer, carried 15 m ahead of the player.</summary>
    static Health TargetAhead()
    {
        GameObject target = new GameObject("Target");
        target.layer = LayerMask.NameToLayer("Rayhit");
        target.AddComponent<BoxCollider>();
        // Parenting to the player keeps the box at the same distance ahead while the run moves on.
        target.transform.parent = Player.transform;
        target.transform.localPosition = new Vector3(0, 1, 15);
        target.transform.localScale = new Vector3(2, 2, 2);
        Health health = target.AddComponent<Health>();
        // With 1000 HP the box survives the 40 damage the shooting test deals, so it is never
        // destroyed mid-test.
        health.HealthValue = 1000;
        return health;
    }

    [Fact]
    public void RunStartsByItselfAndMovesAlongTheTrackShowingAndRecyclingMaps()
    {
        Play.StartRun();
        List<PlayerShoot.PlayerStatus> seen = new List<PlayerShoot.PlayerStatus>();
        bool cameraPlayed = false;
        for (int i = 0; i < 90; i++)
        {
            Engine.Step();
            // A status is recorded only when it differs from the last one seen, so the list holds
            // transitions rather than one entry per frame.
            if (Player != null && (seen.Count == 0 || seen[seen.Count - 1] != Player.status))
            {
                seen.Add(Player.status);
            }
            cameraPlayed |= Camera.main != null && Camera.main.animation.IsPlaying("StartCamera");
        }
        Assert.Equal("Role1_Costume1000", ShootManager.instance.playerGameObject.name);
        Assert.True(cameraPlayed);
        // SkipWhile drops leading Idle entries, so frames before the run starts do not change the
        // expected sequence.
        Assert.Equal(new[] { PlayerShoot.PlayerStatus.Ready, PlayerShoot.PlayerStatus.Start, PlayerShoot.PlayerStatus.Running }, seen.SkipWhile(s => s == PlayerShoot.PlayerStatus.Idle));
        Assert.True(ShootManager.instance.IsRunning());

        // At full speed a second runs the role's speed times the map's.
        Engine.Run(2f);
        // The two seconds before sampling let the run reach full speed, so the next second
        // measures steady motion.
        float mileage = GameScore.Mileage, time = GameScore.GameTime, z = Player.transform.position.z;
        Engine.Run(1f);
        float speed = GameDataMng.BattleInfo.Speed * MapManager.Share.SpeedMultiple;
        Assert.Equal(20f, speed);
        // The mileage gained in one second must equal the speed, e.g. 20 m at a speed of 20.
        Assert.Equal(speed, GameScore.Mileage - mileage, 0);
        Assert.Equal(speed, Player.transform.position.z - z, 0);
        Assert.Equal(1f, GameScore.GameTime - time, 3);
        // The HUD shows mileage truncated to an integer, e.g. 23.7 shows as "23".
        Assert.Equal(((int)GameScore.Mileage).ToString(), Play.Label("Label - Mileage"));

        // The next map shows once 75% of the current one (200 m) is run, joined to its end.
        MapCache first = MapManager.Share.GetCurrentMap();
        MapCache next = MapManager.Share.GetNextMap();
        while (GameScore.Mileage + MapLoop.instance.m_spawnLength < 149f) Engine.Step();
        Assert.False(next.m_gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.True(next.m_gameObject.activeSelf);
        // The next map must start exactly where the first map's path ends, at time 1 of its
        // spline.
        Assert.Equal(first.m_mapScript.catmullRomPath.GetPoint(1f), next.m_transform.position);

        // 30 m past its end the passed map is dropped and its blocks go back to the pool.
        GameObject firstMap = first.m_gameObject;
        SpawnPool maps = PoolManager.Pools["Maps"];
        while (GameScore.Mileage + MapLoop.instance.m_spawnLength < 231f) Engine.Step();
        Engine.Step();
        // Unity overloads == so that a destroyed GameObject compares equal to null.
        Assert.True(firstMap == null);
        Assert.Same(next, MapManager.Share.GetCurrentMap());
        // Only the current map's block is still out of the pool; the passed map's block has been
        // given back.
        Assert.Single(maps.prefabPools["Blck_Street_01"].spawned);
        Assert.False(MapManager.Share.GetNextMap().m_gameObject.activeSelf);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void SwipesChangeLaneJumpAndSlideAndWallsStopTheLaneChange()
    {
        Play.Running();
        Commands.Swipe("left");
        Engine.Run(0.5f);
        // Lanes are 1.5 m apart, so one swipe left ends at -1.5.
        Assert.Equal(-1.5f, Player.transform.position.x, 3);
        Commands.Swipe("left");
        Engine.Run(0.5f);
        // A second left swipe from the outer lane leaves the player where it is.
        Assert.Equal(-1.5f, Player.transform.position.x, 3);
        Commands.Swipe("right");
        Engine.Run(0.5f);
        Assert.Equal(0f, Player.transform.position.x, 3);

        GameObject wall = new GameObject("AirWall");
        wall.layer = LayerMask.NameToLayer("Wall");
        wall.AddComponent<BoxCollider>();
        wall.transform.parent = Player.transform;
        // At x -1.2 the wall stands between the middle and left lanes, so the left move is blocked
        // and x stays at 0.
        wall.transform.localPosition = new Vector3(-1.2f, 1, 3);
        wall.transform.localScale = new Vector3(0.2f, 2, 4);
        Commands.Swipe("left");
        Engine.Run(0.5f);
        Assert.Equal(0f, Player.transform.position.x, 3);
        Object.Destroy(wall);

        Commands.Swipe("up");
        float top = 0;
        for (int i = 0; i < 20; i++)
        {
            Engine.Step();
            top = Mathf.Max(top, Player.transform.position.y);
        }
        // The peak must reach at least 2 m and stay within the selected role's jump value.
        Assert.InRange(top, 2f, UserInfoUtil.GetRoleSelected().jump);
        Assert.Equal(0f, Player.transform.position.y, 1);
        Assert.True(Player.GetCharacterController().isGrounded);

        Commands.Swipe("down");
        Assert.True(Player.slideState.IsPowerSliding);
        // Sliding halves the controller height from 2 to 1; after 0.5 s the height is back to 2.
        Assert.Equal(1f, Player.GetCharacterController().height);
        Engine.Run(0.5f);
        Assert.False(Player.slideState.IsPowerSliding);
        Assert.Equal(2f, Player.GetCharacterController().height);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void HudShowsHeartsMileageItemsAndComboAndTheWeaponFiresWhileShooting()
    {
        // The callback runs on the user data before the run starts and adds the items that the
        // skill buttons then count.
        Play.Running(user =>
        {
            UserInfoUtil.AddBuyingItem((int)SkillDB.SkillEnum.Skill_HandGrenade, 2);
            UserInfoUtil.AddBuyingItem((int)SkillDB.SkillEnum.Skill_PinpointBomb, 3);
        });
        Assert.Equal(UserInfoUtil.GetRoleSelected().heart, GSPanelMain.instance.HpList.Count);
        Assert.Equal(3, Hearts());
        Assert.Equal("3/3", Play.Label("Label - HP"));
        Assert.Equal(((int)GameScore.Mileage).ToString(), Play.Label("Label - Mileage"));
        Assert.Equal("2", Play.Label("ButtonSkillMiddle/Label1"));
        Assert.Equal("3", Play.Label("ButtonSkillAirAttack/Label1"));
        // A skill with no items shows 0, and its Block1 overlay is present, while a stocked button
        // has no Block1.
        Assert.Equal("0", Play.Label("ButtonSkillChargeShort/Label1"));
        Assert.Null(Play.Find("ButtonSkillMiddle/Block1"));
        Assert.NotNull(Play.Find("ButtonSkillChargeShort/Block1"));

        for (int i = 0; i < 3; i++)
        {
            // Each kill is followed by half a second, so all three fall within the combo window.
            GameScore.Kills++;
            Engine.Run(0.5f);
        }
        Assert.Equal("2X", Play.Label("Label - Combo"));
        Assert.Equal("3", Play.Label("Label - Score"));

        // The pistols, one a hand, shoot 10 a shot 4 times a second: 2 shots each in 16 frames.
        Health target = TargetAhead();
        Engine.Run(0.2f);
        // HP is read only after 0.2 s, and just the damage from the next 16 frames is counted.
        float hp = target.HealthValue;
        for (int i = 0; i < 16; i++) Engine.Step();
        Assert.Equal(40f, hp - target.HealthValue);
        Assert.True(Arsenal.instance.equipedWeapon.GetComponent<AudioSource>().isPlaying);

        // In the air the shoot animation stops, and the weapon with it.
        Commands.Swipe("up");
        hp = target.HealthValue;
        for (int i = 0; i < 8; i++) Engine.Step();
        // While airborne no damage lands, and the weapon's sound has stopped.
        Assert.Equal(hp, target.HealthValue);
        Assert.False(Arsenal.instance.equipedWeapon.GetComponent<AudioSource>().isPlaying);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void DamageCostsHpWithAShortInvulnerabilityAndAtZeroThePlayerDies()
    {
        Play.Running();
        Player.OnDamage(1);
        Assert.Equal(2f, GameScore.Hp);
        Assert.Equal(2, Hearts());
        Assert.True(GSPanelMain.instance.m_tweenHurtHint.enabled);
        Player.OnDamage(1);
        // The second hit falls within the hit invulnerability time, so HP stays at 2.
        Assert.Equal(2f, GameScore.Hp);

        // Waiting 0.1 s past hitInvulTime ends both the invulnerability and the hurt hint, so the
        // next hit counts.
        Engine.Run(GameDataMng.GameInfo.systemData.hitInvulTime + 0.1f);
        Assert.False(GSPanelMain.instance.m_tweenHurtHint.enabled);
        Player.OnDamage(2);
        // Two damage against 2 HP brings it to exactly 0, and no hearts remain.
        Assert.Equal(0f, GameScore.Hp);
        Assert.Equal(0, Hearts());
        Engine.Step();
        // The Dead status appears one frame after HP reaches 0, not during the OnDamage call
        // itself.
        Assert.Equal(PlayerShoot.PlayerStatus.Dead, Player.status);
        Assert.False(ShootManager.instance.IsRunning());
        float mileage = GameScore.Mileage;

        // The death animation plays out, then GSPanelMain.OnDie offers a revive (diamonds cover it).
        Assert.Null(Play.Find("Panel - Relive(Clone)"));
        Engine.Run(1.7f);
        Assert.Equal(PlayerShoot.PlayerStatus.Finish, Player.status);
        Assert.NotNull(Play.Find("Panel - Relive(Clone)"));
        // Mileage stays frozen after death.
        Assert.Equal(mileage, GameScore.Mileage);
    }

    /// <summary>Each step adds that many kills in one frame, then half a second passes; '-' waits 5.5 s.</summary>
    [Theory]
    [InlineData("112", 2, 5, "Good")]
    [InlineData("111111", 5, 15, "Nice")]
    [InlineData("11111111111", 9, 54, "Perfect")]
    [InlineData("111-1", 1, 4, "")]
    public void KillsInARowBuildTheComboThatMultipliesTheScore(string steps, int combo, int score, string praise)
    {
        Play.Running();
        // Two quiet seconds pass before the first kill.
        Play.RunQuiet(2f);
        for (int i = 0; i < steps.Length; i++)
        {
            // A '-' waits 5.5 s, long enough for the combo to lapse, so "111-1" ends at 1X with
            // only the last kill counting again.
            if (steps[i] == '-')
            {
                Play.RunQuiet(5.5f);
                continue;
            }
            // The digit's value is added as kills within a single frame, e.g. '2' adds two kills
            // at once.
            GameScore.Kills += steps[i] - '0';
            Engine.Step();
            // No wait follows the last step, so the asserts read the combo while it is still live.
            if (i < steps.Length - 1)
            {
                Play.RunQuiet(0.5f);
            }
        }
        Assert.Equal(combo + "X", Play.Label("Label - Combo"));
        Assert.Equal(score, GameScore.Score);
        Assert.Equal(score.ToString(), Play.Label("Label - Score"));
        // At most one praise texture may be enabled; an empty praise expects none of them.
        string[] shown = new[] { "Good", "Nice", "Perfect" }.Where(n => Play.Find(n).GetComponent<UITexture>().enabled).ToArray();
        Assert.Equal(praise == "" ? new string[0] : new[] { praise }, shown);
    }

    [Fact]
    public void OnAStraightTrackTheTimeOfALengthIsThatFarAlong()
    {
        const float length = 137.5f;
        CatmullRomSpline path = new GameObject("Path").AddComponent<CatmullRomSpline>();
        path.controlPoints = new[] { Vector3.zero, new Vector3(0, 0, 100), new Vector3(0, 0, 200) };
        // The offset shifts every control point by 200 along z without changing the length, so the
        // 137.5 m point lies at z 337.5.
        path.offset = new Vector3(0, 0, 200);
        Assert.Equal(200f, path.totalLength, 2);
        Vector3 point = path.GetPoint(path.GetTimeByLength(length));
        Assert.Equal(200f + length, point.z, 1);
        Assert.Equal(0f, point.x);
        // Converting length to time and back must give the same length, to within two decimals.
        Assert.Equal(length, path.GetLengthByTime(path.GetTimeByLength(length)), 2);
    }

    [Fact]
    public void ABentPathGoesThroughItsPointsAndIsLongerThanItsChords()
    {
        CatmullRomSpline path = new GameObject("Path").AddComponent<CatmullRomSpline>();
        path.controlPoints = new[] { Vector3.zero, new Vector3(0, 0, 50), new Vector3(20, 0, 100) };
        // With three control points, time 0.5 falls exactly on the middle point.
        Assert.Equal(new Vector3(0, 0, 50), path.GetPoint(0.5f));
        Assert.Equal(new Vector3(20, 0, 100), path.GetPoint(1f));
        float chords = 50f + new Vector3(20, 0, 50).magnitude;
        // The curve is at least as long as the two straight chords, 50 m plus about 53.85 m, and
        // at most 5% longer.
        Assert.InRange(path.totalLength, chords, chords * 1.05f);
        Assert.Equal(Vector3.forward, path.GetDirection(0f));
        foreach (float t in new[] { 0.1f, 0.4f, 0.75f })
        {
            Assert.Equal(t, path.GetTimeByLength(path.GetLengthByTime(t)), 3);
        }
        // Lengths outside the path clamp the time to the range 0 to 1.
        Assert.Equal(1f, path.GetTimeByLength(1000f));
        Assert.Equal(0f, path.GetTimeByLength(-5f));
    }

    /// <summary>Lane moves take 0.4 s: right twice stops at the last lane, left comes back to the middle.</summary>
    [Fact]
    public void LaneMovesEndOnTheLaneOneStepAwayWithinThreeLanes()
    {
        LaneState lane = new LaneState();
        lane.ResetState();
        float x = 0, t = 0;
        foreach (char m in "RRL")
        {
            // ComputeTargetLane is given one step left or right; at the last lane it keeps the
            // current lane.
            lane.MoveToLane(t, Vector3.zero, lane.ComputeTargetLane(m == 'L' ? -1 : 1), 0.1f);
            for (int i = 1; i <= 15; i++)
            {
                // Each call gives a per-sample displacement, so summing them tracks x; 15 samples
                // at 1/30 s cover 0.5 s, more than the 0.4 s move.
                x += lane.GetLaneSwitchStatePosition(Vector3.zero, t + i / 30f, 0.4f).x;
            }
            t += 0.5f;
        }
        // R moves +1.5, the second R is held at the last lane, and L moves -1.5, for a total of 0.
        Assert.Equal(0f, x, 4);
        Assert.False(lane.MovingToLane);
    }

    [Fact]
    public void ALaneMoveTurnedHalfwayStartsFromWhereThePlayerIs()
    {
        LaneState lane = new LaneState();
        lane.ResetState();
        lane.MoveToLane(0f, Vector3.zero, lane.ComputeTargetLane(1), 0.1f);
        float x = lane.GetLaneSwitchStatePosition(Vector3.zero, 0.2f, 0.4f).x;
        // Halfway through the 0.4 s move the player has covered half of the 1.5 m, which is 0.75.
        Assert.Equal(0.75f, x, 4);
        lane.MoveToLane(0.2f, Vector3.zero, lane.ComputeTargetLane(-1), 0.1f);
        x += lane.GetLaneSwitchStatePosition(Vector3.zero, 0.4f, 0.4f).x;
        // Turning back starts from 0.75, so half of the return leaves 0.375; after the full 0.4 s
        // x is back at 0.
        Assert.Equal(0.375f, x, 4);
        x += lane.GetLaneSwitchStatePosition(Vector3.zero, 0.6f, 0.4f).x;
        Assert.Equal(0f, x, 4);
    }

    [Fact]
    public void PassedSegmentsAreSetUpAgainWhenABonusReturnActivatesTheirTriggers()
    {
        Play.Running();
        while (GameScore.Mileage < 110f) Engine.Step();
        // The trigger is activated at 150 m, ahead of the current 110 m.
        MapManager.Share.GetCurrentMap().mapSection.ActivateTrigger(150f);
        Engine.Run(0.5f);
        Assert.Empty(Debug.Errors);
    }

    /// <summary>Three blocks are made for the first maps; every later segment reuses one given back, with its props.</summary>
    [Fact]
    public void MapBlocksAndTheirPropsAreSpawnedFromThePoolsAndReusedAsTheRunGoesOn()
    {
        Play.Running();
        PrefabPool blocks = PoolManager.Pools["Maps"].prefabPools["Blck_Street_01"];
        PrefabPool props = PoolManager.Pools["Props"].prefabPools["Prop_Lamp"];
        List<Transform> made = new List<Transform>();
        while (GameScore.Mileage < 700f)
        {
            Engine.Step();
            // Union keeps each block transform once, so made counts distinct blocks even when they
            // are spawned again.
            made = made.Union(blocks.spawned).ToList();
        }
        Assert.Equal(3, blocks.totalCount);
        Assert.Equal(3, made.Count);
        // Each spawned block carries two lamps, so three blocks account for six lamps in total.
        Assert.Equal(2 * blocks.spawned.Count, props.spawned.Count);
        Assert.Equal(6, props.totalCount);
    }
}
