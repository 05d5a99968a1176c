using System.Collections.Generic;
using System.IO;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>The run's enemies, drops, skills, skill weapons and vehicles.</summary>
public class CombatTests
{
    static PlayerShoot Player { get { return PlayerShoot.instance; } }
    static float Z { get { return Player.transform.position.z; } }

    /// <summary>What the test placed; everything else the map rolls is cleared as it comes.</summary>
    readonly List<GameObject> mine = new List<GameObject>();

    /// <summary>A returning player in an endless run, past the start camera.</summary>
    void Running(System.Action<UserInfo> before = null, bool quiet = true)
    {
        Play.Running(before);
        if (quiet) Run(0f);
    }

    void Run(float seconds)
    {
        Play.RunQuiet(seconds, mine);
    }

    void Step()
    {
        Run(Engine.FrameTime);
    }

    /// <summary>An enemy set on the track dz ahead of the player, as MapBlock sets one.</summary>
    Barrier Place(string name, float dz, float x = 0, BarrierData data = null)
    {
        data = data ?? Database.instance.barrierDB.getBarrierData(name);
        MapScript map = MapManager.Share.GetCurrentMap().m_mapScript;
        Vector3 pos = new Vector3(x, 0, Z + dz);
        GameObject go = (GameObject)Object.Instantiate(Resources.Load<GameObject>(data.prefab), pos, Quaternion.identity);
        Barrier b = go.GetComponent<Barrier>();
        b.barrierData = data;
        go.transform.parent = map.m_barrierGroup;
        if (b.calculateBezier)
        {
            b.bezierLength = map.GetLength(map.GetTargetTime(pos, 0, 1));
            b.bezierScript = map;
        }
        mine.Add(go);
        return b;
    }

    Drop PlaceDrop(string name, float dz, float x = 0)
    {
        DropData data = Database.instance.dropDB.getDropData(name);
        GameObject go = (GameObject)Object.Instantiate(Resources.Load<GameObject>(data.prefab), new Vector3(x, 0.5f, Z + dz), Quaternion.identity);
        go.transform.parent = MapManager.Share.GetCurrentMap().m_mapScript.m_neutralGroup;
        go.GetComponent<Drop>().dropData = data;
        mine.Add(go);
        return go.GetComponent<Drop>();
    }

    /// <summary>A row of the table with its loot set to one pickup (null: none).</summary>
    static BarrierData WithDrop(string name, string drop)
    {
        BarrierData data = LitJson.JsonMapper.ToObject<BarrierData>(LitJson.JsonMapper.ToJson(Database.instance.barrierDB.getBarrierData(name)));
        data.hasDrop = drop != null;
        data.dropNames = new List<string> { drop };
        data.dropWeights = new List<int> { 1 };
        return data;
    }

    static float Hp(Barrier b) { return b.GetComponent<Health>().HealthValue; }

    /// <summary>The last reward icon's picture.</summary>
    static string Shown()
    {
        return GSModuleScore.instance.GetComponentsInChildren<UISprite>().Last(s => s.name == "GoldenNumber(Clone)").spriteName;
    }

    [Fact]
    public void EnemiesAndObstaclesAppearWhereTheMapBlocksRollThem()
    {
        Running(quiet: false);
        MapScript map = MapManager.Share.GetCurrentMap().m_mapScript;
        Barrier[] rolled = map.m_barrierGroup.GetComponentsInChildren<Barrier>(true);
        Assert.NotEmpty(rolled);
        foreach (Barrier b in rolled)
        {
            Assert.Same(Database.instance.barrierDB.getBarrierData(b.barrierData.name), b.barrierData);
            Assert.Equal(Path.GetFileName(b.barrierData.prefab) + "(Clone)", b.name);
        }
        Assert.All(map.m_neutralGroup.GetComponentsInChildren<Drop>(true), d => Assert.Equal(Path.GetFileName(d.dropData.prefab) + "(Clone)", d.name));
        // Every kind has its prefab, so no rolled event is skipped.
        Assert.All(Database.instance.barrierDB.barrierData.Values, r => Assert.NotNull(Resources.Load<GameObject>(r.prefab).GetComponent<Barrier>()));
        Assert.All(Database.instance.dropDB.dropData.Values, r => Assert.NotNull(Resources.Load<GameObject>(r.prefab).GetComponent<Drop>()));

        // An enemy shows within its display distance and plays its intro when the player is near.
        Run(0f);
        Barrier clow = Place("Clow_Small", 90, 1.5f);
        Run(0.1f);
        Assert.False(clow.m_model.activeSelf);
        Run(0.5f);
        Assert.True(clow.m_model.activeSelf);
        Assert.True(clow.m_bodyBoxes[0].activeSelf);
        while (Vector3.Distance(clow.transform.position, Player.transform.position) >= 10f) Step();
        Run(0.1f);
        Assert.True(clow.m_model.animation.IsPlaying("Clow_Into"));
        Run(1f);
        Assert.True(clow.m_model.animation.IsPlaying("Clow_Idle"));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void AnEnemyShotDownShowsItsHpBarCountsTheKillAndLeavesItsDrop()
    {
        Running(user => user.missionList[4] = 0);
        Barrier gunner = Place("Doraemon_Gunner", 50, 0, WithDrop("Doraemon_Gunner", "DP_Score"));
        Run(0.1f);
        GameObject bar = GenericHelper.FindChildByName(GSPanelMain.instance.enemyHpBars, gunner.name);
        Assert.False(bar.activeSelf);
        while (Hp(gunner) == 100) Step();
        Step();
        Assert.True(bar.activeSelf);
        Assert.InRange(bar.GetComponent<UISlider>().value, 0.01f, 0.99f);

        int kills = GameScore.Kills;
        while (Hp(gunner) > 0) Step();
        Assert.Equal(kills + 1, GameScore.Kills);
        Assert.Equal(1, GameDataMng.UserInfo.missionList[4]);
        Drop drop = gunner.transform.parent.GetComponentInChildren<Drop>();
        Assert.Equal("DP_Score", drop.dropData.name);
        Assert.Equal(gunner.transform.position, drop.transform.position);
        Assert.False(gunner.m_bodyBoxes[0].activeSelf);

        // The body stays for its dead time; the player runs over the loot.
        int score = GameScore.Score;
        Run(1.6f);
        Assert.True(gunner == null);
        Assert.True(bar == null);
        Assert.True(drop == null);
        Assert.Equal(score + 5, GameScore.Score);
        Assert.Equal("add_5", Shown());
    }

    /// <summary>A shot hurts an enemy by its damage times Utility.HarmRate: the role's heavy weapon's
    /// damage at its level over level 1's (level 6: twice the pistol's 10).</summary>
    [Fact]
    public void ShotsHurtEnemiesByTheRoleLevelsHarmRate()
    {
        Running(user => UserInfoUtil.GetOneRoleInfo(0).Level = 6);
        Arsenal.instance.DischargeWeapon();
        Barrier cook = Place("CookClow", 20);
        Run(0.1f);
        Arsenal.instance.equipedWeapon.OnFire(cook.transform.position + Vector3.up);
        Assert.Equal(130f, Hp(cook));
    }

    /// <summary>An attack box costs its weapon damage and knocks the enemy away (a kill, no score),
    /// but not in a dash; the boom man runs at the player and blows up first.</summary>
    [Theory]
    [InlineData("Clow_Small", false, 1, 1)]
    [InlineData("Clow_Small", true, 0, 1)]
    [InlineData("Box_Wood", false, 1, 0)]
    [InlineData("Smith_BoomMan", false, 1, 0)]
    public void TouchingAnEnemyHurtsThePlayerAndKnocksItAway(string name, bool dashing, int hurt, int kills)
    {
        Running();
        Arsenal.instance.DischargeWeapon();
        Player.Invulnerable = dashing;
        Place(name, 30, 0, WithDrop(name, null));
        int killed = GameScore.Kills, score = GameScore.Score;
        Run(2f);
        Assert.Equal(3f - hurt, GameScore.Hp);
        Assert.Equal(killed + kills, GameScore.Kills);
        Assert.Equal(score, GameScore.Score);
    }

    [Theory]
    [InlineData("Flying_Clow", "EnemyBullet")]
    [InlineData("Doraemon_Gunner", "Missile")]
    public void AnArmedEnemyFiresAtThePlayer(string name, string shot)
    {
        Running();
        Arsenal.instance.DischargeWeapon();
        Place(name, 80);
        Run(0.2f);
        PrefabPool shots = PoolManager.Pools["Spawner"].prefabPools[shot];
        Assert.Single(shots.spawned);
        Run(2.1f);
        Assert.Equal(2f, GameScore.Hp);
    }

    [Fact]
    public void AShotObstacleScoresOneOrTwoAndItsBlastHurtsWhatIsNear()
    {
        Running(user => user.missionList[2] = 0);
        Barrier barrel = Place("Barrel_Oil", 25);
        Barrier clow = Place("Clow_Small", 28, 1.5f);
        Step();
        while (Hp(barrel) > 0) Step();
        Assert.Contains(GameScore.Score, new[] { 1, 2 });
        Assert.Equal("add_" + GameScore.Score, Shown());
        Assert.Equal(1, GameDataMng.UserInfo.missionList[2]);
        Assert.Equal(30f, Hp(clow));

        // It sways, then blows up: the clown 3 m away is hit, the player far away is not.
        Run(0.6f);
        Assert.True(barrel == null);
        Assert.Equal(29f, Hp(clow));
        Assert.Equal(3f, GameScore.Hp);
        Assert.Equal(0, GameScore.Kills);
        Assert.DoesNotContain(Object.FindObjectsOfType<Drop>(), d => d.transform.parent.name == "Barriers");
    }

    /// <summary>Running over a box shows the speed-up effect on the player, one copy box after box.</summary>
    [Fact]
    public void RunningOverABoxShowsOneSpeedUpEffect()
    {
        Running();
        Arsenal.instance.DischargeWeapon();
        for (int k = 0; k < 2; k++)
        {
            // A box sunk into the ground: only its top, the trample box, meets the player.
            Place("Box_Wood", 6).transform.position += Vector3.down * 1.2f;
            bool shown = false;
            for (int i = 0; i < 18; i++)
            {
                Step();
                shown |= GenericHelper.FindChildrenByPartName(Player.gameObject, "fx_speedup").Any(fx => fx.activeSelf);
            }
            Assert.True(shown);
            Assert.False(GenericHelper.FindChildByPartName(Player.gameObject, "fx_speedup").activeSelf);
        }
        Assert.Single(GenericHelper.FindChildrenByPartName(Player.gameObject, "fx_speedup"));
        Assert.Equal(3f, GameScore.Hp);
    }

    /// <summary>Loot is drawn by the table's weights; an empty name drops nothing.</summary>
    [Fact]
    public void LootIsDrawnByItsWeights()
    {
        Running();
        GameObject holder = new GameObject("Holder");
        holder.SetActive(false);
        Barrier barrier = holder.AddComponent<Barrier>();
        foreach (BarrierData data in Database.instance.barrierDB.barrierData.Values.Where(d => d.hasDrop))
        {
            const int n = 20000;
            Dictionary<string, int> drawn = new Dictionary<string, int>();
            for (int i = 0; i < n; i++)
            {
                string drop = barrier.GetOneDrop(data);
                drawn[drop] = drawn.TryGetValue(drop, out int c) ? c + 1 : 1;
            }
            Assert.Equal(data.dropNames.OrderBy(x => x), drawn.Keys.OrderBy(x => x));
            for (int i = 0; i < data.dropNames.Count; i++)
                Assert.Equal(data.dropWeights[i] / (float)data.dropWeights.Sum(), drawn[data.dropNames[i]] / (float)n, 1);
        }
    }

    /// <summary>The treasure compass, spent at an endless run's start, raises the free treasure's weight
    /// by its buff (50:50 becomes 50:75) at every draw, and leaves the table as it was.</summary>
    [Fact]
    public void TheTreasureCompassRaisesTheTreasuresShareOfTheLoot()
    {
        Running(user => UserInfoUtil.AddBuyingItem((int)SkillDB.SkillEnum.Skill_TreasureDrop, 1));
        GameObject holder = new GameObject("Holder");
        holder.SetActive(false);
        Barrier barrier = holder.AddComponent<Barrier>();
        BarrierData cook = Database.instance.barrierDB.getBarrierData("CookClow");
        const int n = 20000;
        int treasures = 0;
        for (int i = 0; i < n; i++)
            if (barrier.GetOneDrop(cook) == "DP_FreeTreasure") treasures++;
        Assert.InRange(treasures / (float)n, 0.58f, 0.62f);
        Assert.Equal(new List<int> { 50, 50 }, cook.dropWeights);
    }

    /// <summary>A dash runs over a small enemy: the charge kills it, counted once with one drop.</summary>
    [Fact]
    public void ADashKillsTheEnemyItRunsIntoOnce()
    {
        Running();
        PlaceDrop("DP_Charge", 8);
        Run(0.4f);
        Health clow = Place("Clow_Small", 20, 0, WithDrop("Clow_Small", "DP_Score")).GetComponent<Health>();
        int kills = GameScore.Kills;
        for (int i = 0; i < 60 && GameScore.Kills == kills; i++) Step();
        Assert.Equal(kills + 1, GameScore.Kills);
        Assert.True(clow.HealthValue <= 0);
        Assert.Single(clow.transform.parent.GetComponentsInChildren<Drop>());
    }

    /// <summary>A pickup gives what it holds, and its picture flies to the HUD.</summary>
    [Theory]
    [InlineData("DP_Charge", "skill_charge")]
    [InlineData("DP_SuperShield", "skill_supershield")]
    [InlineData("DP_FreeTreasure", "treasure")]
    public void PickedUpDropsGiveTheirSkillAndTheirPictureFliesToTheHud(string name, string picture)
    {
        Running();
        Drop drop = PlaceDrop(name, 10);
        Run(0.6f);
        Assert.True(drop == null);
        Assert.Equal(picture, Shown());
        switch (name)
        {
            case "DP_Charge":
                Assert.Equal(2f, MapLoop.instance.SkillSpeed);
                Assert.True(Player.Invulnerable);
                Assert.NotNull(Play.Find("ButtonFastforward"));
                break;
            case "DP_SuperShield":
                Assert.True(Player.Invulnerable);
                Assert.NotNull(Play.Find("ButtonGuard"));
                Run(8.2f);
                Assert.False(Player.Invulnerable);
                break;
            case "DP_FreeTreasure":
                Assert.Equal(1, GameRuntimeData.freeTreasureInGame);
                break;
        }
        Assert.Empty(Debug.Errors);
    }

    /// <summary>A dash that ends while the super shield lasts leaves the player shielded.</summary>
    [Fact]
    public void ADashEndingUnderTheSuperShieldLeavesThePlayerUnharmed()
    {
        Running();
        PlaceDrop("DP_SuperShield", 8);
        Run(0.5f);
        PlaceDrop("DP_Charge", 8);
        Run(5.5f);
        Assert.False(Player.d_isCharging);
        Player.OnDamage(1);
        Assert.Equal(3f, GameScore.Hp);
    }

    /// <summary>The magnet pulls in pickups within its reach (the skill's buff) for its time.</summary>
    [Fact]
    public void TheMagnetPullsInNearPickupsForItsTime()
    {
        Running();
        PlaceDrop("DP_Magnet", 5);
        Run(0.4f);
        Assert.NotNull(Play.Find("ButtonMagnet"));
        Drop near = PlaceDrop("DP_Score", 14, 1.5f);
        Drop far = PlaceDrop("DP_Score", 20, -1.5f);
        Step();
        Assert.True(near == null);
        Assert.False(far == null);
        Run(10f);
        Drop late = PlaceDrop("DP_Score", 5, 1.5f);
        Run(0.5f);
        Assert.False(late == null);
    }

    /// <summary>An endless run's shield item gives the plasma shield three hits at the start; a later
    /// plasma shield shows again.</summary>
    [Fact]
    public void TheShieldItemAbsorbsHitsAndTheShieldCanBeTakenAgain()
    {
        Running(user => UserInfoUtil.AddBuyingItem((int)SkillDB.SkillEnum.Skill_ConsumeShield, 1));
        Assert.Equal(0, UserInfoUtil.GetItemNum(SkillDB.SkillEnum.Skill_ConsumeShield));
        Assert.Equal(3, Player.customeShieldLeft);
        Assert.Equal("3", Play.Label("ButtonCustomShield/Label"));
        GameObject shield = GenericHelper.FindChildByPartName(Player.gameObject, "FX_PlasmaShield");
        Assert.True(shield.activeSelf);
        Assert.NotNull(GenericHelper.FindChildByPartName(Player.gameObject, "FX_RunningSmoke"));

        for (int i = 0; i < 3; i++) Player.OnDamage(1);
        Assert.Equal(3f, GameScore.Hp);
        Assert.False(shield.activeSelf);
        Assert.Null(Play.Find("ButtonCustomShield"));
        Player.OnDamage(1);
        Assert.Equal(2f, GameScore.Hp);

        PlaceDrop("DP_PlasmaShield", 8);
        Run(0.5f);
        Assert.True(shield != null && shield.activeSelf);
        Assert.Equal("1", Play.Label("ButtonCustomShield/Label"));
    }

    /// <summary>A skill button spends its item (the heavy weapon needs none), shows its cooldown as
    /// fill and countdown, and works again after it.</summary>
    [Theory]
    [InlineData("ButtonSkillMiddle", "2", 8f)]
    [InlineData("ButtonSkillLong", null, 40f)]
    [InlineData("ButtonSkillChargeShort", "2", 10f)]
    [InlineData("ButtonSkillAirAttack", "2", 20f)]
    public void SkillButtonsSpendTheirItemAndCoolDown(string button, string left, float cooldown)
    {
        // Three each of the grenade, the short dash and the air strike.
        Running(user => user.userItems = new Dictionary<int, int>
        {
            { (int)SkillDB.SkillEnum.Skill_HandGrenade, 3 },
            { (int)SkillDB.SkillEnum.Skill_ChargeShort, 3 },
            { (int)SkillDB.SkillEnum.Skill_PinpointBomb, 3 }
        });
        Barrier cook = Place("CookClow", 25);
        Play.Click(button);
        Assert.Equal(left, Play.Label(button + "/Label1"));
        Assert.Equal(cooldown.ToString("F1"), Play.Label(button + "/CountDown"));
        Run(0.1f);
        Assert.False(Play.Find(button).GetComponent<UIButton>().isEnabled);
        switch (button)
        {
            case "ButtonSkillMiddle":
                Assert.Equal("Skill_Projectile", Arsenal.instance.GetCurrentWeaponData().name);
                break;
            case "ButtonSkillLong":
                Assert.Equal("Skill_LaserGun", Arsenal.instance.GetCurrentWeaponData().name);
                break;
            case "ButtonSkillChargeShort":
                Assert.Equal(3f, MapLoop.instance.SkillSpeed);
                break;
            case "ButtonSkillAirAttack":
                Assert.Single(Object.FindObjectsOfType<SpawnerPinpointBomb>());
                break;
        }
        Run(1.4f);
        Assert.True(cook == null || Hp(cook) <= 0);

        Run(cooldown / 2 - 1.5f);
        Assert.Equal(0.5f, Play.Find(button + "/Block").GetComponent<UISprite>().fillAmount, 1);
        Run(cooldown / 2 + 0.1f);
        Assert.True(Play.Find(button).GetComponent<UIButton>().isEnabled);
        Assert.Null(Play.Find(button + "/CountDown"));
        Assert.Equal("Glock12", Arsenal.instance.GetCurrentWeaponData().name);
        Assert.True(Arsenal.instance.GetCurrentWeapon().activeInHierarchy);
    }

    /// <summary>The cold-time chip cuts cooldowns by its buff; the heavy weapon lasts longer and cools
    /// sooner as the role's level grows, then serves again (held through a jump, when it stops).</summary>
    [Theory]
    [InlineData(1, 1, 8f, 32f)]
    [InlineData(6, 0, 13f, 30f)]
    public void CooldownsShrinkWithTheChipAndTheHeavyWeaponGrowsWithTheLevel(int level, int chips, float lasts, float cooldown)
    {
        Running(user =>
        {
            UserInfoUtil.GetOneRoleInfo(0).Level = level;
            UserInfoUtil.AddBuyingItem((int)SkillDB.SkillEnum.Skill_ColdTime, chips);
        });
        Play.Click("ButtonSkillLong");
        Assert.Equal(cooldown.ToString("F1"), Play.Label("ButtonSkillLong/CountDown"));
        Commands.Swipe("up");
        Run(lasts - 0.4f);
        Assert.Equal("Skill_LaserGun", Arsenal.instance.GetCurrentWeaponData().name);
        Run(0.3f);
        Assert.Equal("Glock12", Arsenal.instance.GetCurrentWeaponData().name);
        Run(cooldown - lasts - 0.3f);
        Assert.False(Play.Find("ButtonSkillLong").GetComponent<UIButton>().isEnabled);
        Run(0.3f);
        Assert.True(Play.Find("ButtonSkillLong").GetComponent<UIButton>().isEnabled);
        Play.Click("ButtonSkillLong");
        Assert.Equal("Skill_LaserGun", Arsenal.instance.GetCurrentWeaponData().name);
        Assert.Empty(Debug.Errors);
    }

    /// <summary>A fired launcher throws, after its delay, projectiles that move on and hurt what they
    /// reach.</summary>
    [Theory]
    [InlineData("BasketballLauncher", "Basketball")]
    [InlineData("Bowling", "BowlingBall")]
    [InlineData("CapThrowable", "Cap")]
    [InlineData("CurseLauncher", "Curse")]
    [InlineData("FallStarLaunch", "Star")]
    [InlineData("FileLauncher", "FileObj")]
    public void LaunchersThrowProjectilesThatHurtWhatTheyReach(string launcher, string projectile)
    {
        Running();
        Arsenal.instance.DischargeWeapon();
        Launcher held = Hold(launcher, projectile);
        Barrier cook = Place("CookClow", 30);
        Run(0.1f);
        held.OnStartFire();
        Run(0.1f);
        Assert.Empty(Object.FindObjectsOfType<SpawnerPhysicalBullet>());
        Run(0.2f);
        SpawnerPhysicalBullet thrown = Object.FindObjectsOfType<SpawnerPhysicalBullet>().First();
        Assert.StartsWith(projectile + "(Clone)", thrown.name);
        Vector3 from = thrown.transform.position;
        Run(0.1f);
        Assert.NotEqual(from, thrown.transform.position);
        Run(0.6f);
        Assert.True(cook == null || Hp(cook) < 150f);
    }

    /// <summary>The grenade's ball comes from the pool: each one thrown rolls its way, not only the first.</summary>
    [Fact]
    public void EveryGrenadeRollsNotOnlyTheFirst()
    {
        Running(user => user.userItems = new Dictionary<int, int> { { (int)SkillDB.SkillEnum.Skill_HandGrenade, 3 } });
        for (int i = 0; i < 2; i++)
        {
            Play.Click("ButtonSkillMiddle");
            Run(0.5f);
            BowlingBall ball = Object.FindObjectsOfType<BowlingBall>().Single();
            float z = ball.transform.position.z;
            Run(0.2f);
            Assert.True(ball.gameObject.activeInHierarchy);
            Assert.True(ball.transform.position.z > z);
            Run(8f);
        }
    }

    Launcher Hold(string launcher, string projectile)
    {
        GameObject go = new GameObject(launcher);
        go.transform.parent = Player.transform;
        go.transform.localPosition = new Vector3(0, 1, 0.5f);
        Launcher held = (Launcher)go.AddComponent(typeof(Launcher).Assembly.GetType(launcher));
        held.obj = Resources.Load<GameObject>("Prefabs/Weapons/Bullet/" + projectile);
        held.weaponData = WeaponInfo.Create(102);
        return held;
    }

    [Fact]
    public void TheLaserBeamBurnsEveryEnemyOnItsLine()
    {
        Running();
        Barrier first = Place("CookClow", 20), second = Place("CookClow", 26);
        Step();
        Arsenal.instance.GetWeapon("LaserGun");
        while (Hp(first) == 150f) Step();
        Assert.Equal(100f, Hp(second));
    }

    [Fact]
    public void TheTankPickupMakesThePlayerATankForItsTime()
    {
        Running();
        PlaceDrop("DP_Tank", 8);
        Run(0.5f);
        Assert.True(Player.HasVehicle);
        Assert.True(Player.Invulnerable);
        PlayerTank tank = Player.GetComponentInChildren<PlayerTank>();
        Assert.Equal("Vehicle_TankGun", tank.weapon.weaponData.GetBaseData().name);
        Assert.False(Arsenal.instance.GetCurrentWeapon().activeSelf);
        Assert.False(GenericHelper.FindChildByName(Player.gameObject, "P_M_Body").activeSelf);

        Barrier cook = Place("CookClow", 40);
        Run(1.5f);
        Assert.True(Hp(cook) <= 0);

        Run(13.6f);
        Assert.False(Player.HasVehicle);
        Assert.False(Player.Invulnerable);
        Assert.False(tank.gameObject.activeSelf);
        Assert.True(Arsenal.instance.GetCurrentWeapon().activeSelf);
        Assert.True(GenericHelper.FindChildByName(Player.gameObject, "P_M_Body").activeSelf);
    }

    /// <summary>A second tank drop taken as a tank keeps the one tank and restarts its 15 s; none stays after.</summary>
    [Fact]
    public void ASecondTankPickupKeepsOneTankAndRestartsItsTime()
    {
        Running();
        PlaceDrop("DP_Tank", 8);
        Run(5f);
        PlaceDrop("DP_Tank", 8);
        Run(0.5f);
        Assert.Single(Player.GetComponentsInChildren<PlayerTank>());
        Run(11f);
        Assert.True(Player.HasVehicle);
        Run(5f);
        Assert.False(Player.HasVehicle);
        Assert.Empty(Player.GetComponentsInChildren<PlayerTank>());
    }

    /// <summary>A tank whose time ends after a won campaign run leaves the finished player unharmed.</summary>
    [Fact]
    public void ATankEndingAfterTheRunIsWonLeavesThePlayerUnharmed()
    {
        Play.Running(null, 1);
        PlaceDrop("DP_Tank", 8);
        Run(0.5f);
        GSStageMission.Share.MissionCount("Enemy", 15);
        Run(16f);
        Assert.False(Player.HasVehicle);
        float hp = GameScore.Hp;
        Player.OnDamage(hp);
        Run(2f);
        Assert.Equal(hp, GameScore.Hp);
        Assert.Equal("通关成功", Play.Label("Success"));
    }

    /// <summary>The vehicle offer counts down 5 s and sells for diamonds, or is given once free; the
    /// armour bar stands for the hearts until the armour is gone.</summary>
    [Theory]
    [InlineData(1, 120, 90)]
    [InlineData(1, 20, 20)]
    [InlineData(0, 120, 120)]
    public void TheVehicleOfferCountsDownAndSellsForDiamonds(int freeUsed, int diamonds, int left)
    {
        Running(user =>
        {
            user.freeFlyingFlag = freeUsed;
            user.Diamond = diamonds;
        });
        GameObject offer = GenericHelper.FindChildByName(GSPanelMain.instance.gameObject, "VehicleOffer");
        offer.SetActive(true);
        Run(0f);
        if (freeUsed == 0)
        {
            Assert.False(offer.activeSelf);
            Assert.Equal(1, GameDataMng.UserInfo.freeFlyingFlag);
            return;
        }
        Assert.Equal("30", Play.Label("VehicleOffer/ButtonBuy/LabelNumber"));
        Run(2.5f);
        Assert.Equal("003", Play.Find("VehicleOffer/Number").GetComponent<UISprite>().spriteName);
        if (Play.Find("VehicleOffer/ButtonBuy").GetComponent<UIButton>().isEnabled)
        {
            Play.Click("VehicleOffer/ButtonBuy");
        }
        Assert.Equal(left, GameDataMng.UserInfo.Diamond);
        Run(3f);
        Assert.False(offer.activeSelf);

        GameScore.vehicleArmorMax = 120;
        GameScore.vehicleArmor = 30;
        GSPanelMain.instance.OnShowVehicleHp();
        Step();
        Assert.Equal(0.25f, Play.Find("SliderVehicleHp").GetComponent<UISlider>().value);
        Assert.Null(Play.Find("SliderHP"));
        GameScore.vehicleArmor = 0;
        Step();
        Assert.Null(Play.Find("SliderVehicleHp"));
        Assert.NotNull(Play.Find("SliderHP"));
    }

    [Fact]
    public void AClipPlayedWithoutIgnoringTheTimeScalePlaysAsUsual()
    {
        Animation sway = new GameObject("Hand").AddComponent<Animation>();
        sway.AddClip(new AnimationClip { name = "guideArrowSway" }, "guideArrowSway");
        AnimationPlayIgnoreTimeScale.Play(sway, "guideArrowSway", false, null).MoveNext();
        Assert.True(sway.IsPlaying("guideArrowSway"));
    }

    /// <summary>A weapon the arsenal lacks leaves the one in hand; asked twice for one, it keeps it shown.</summary>
    [Fact]
    public void AskingTheArsenalForAWeaponItLacksKeepsTheOneInHand()
    {
        Running(user =>
        {
            user.userWeapons.Remove(104);
            user.userWeapons.Remove(300);
        });
        Arsenal.instance.GetWeapon("Projectile");
        Assert.Equal("Glock12", Arsenal.instance.GetCurrentWeaponData().name);
        Step();
        Assert.True(Arsenal.instance.GetCurrentWeapon().activeSelf);

        Arsenal.instance.GetWeapon("LaserGun");
        Arsenal.instance.GetWeapon("LaserGun");
        Assert.Equal("Skill_LaserGun", Arsenal.instance.GetCurrentWeaponData().name);
        Assert.True(Arsenal.instance.GetCurrentWeapon().activeSelf);
    }
}
