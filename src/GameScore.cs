using System.Collections.Generic;

/// <summary>
/// Counters of the current run, read by the HUD, the results and the missions. A run starts with
/// a new GameDataMng.BattleInfo (ShootManager makes one when the battle scene starts), and with it
/// every counter starts again from zero.
/// </summary>
public static class GameScore
{
    class RunScore
    {
        public BattleInfo battleInfo;
        public int kills;
        public int score;
        public float mileage;
        public float hp;
        public float gameTime;
        public float vehicleArmor;
        public float vehicleArmorMax;
        // Decorations worn in this run: id to value.
        public Dictionary<int, float> decorations = new Dictionary<int, float>();
    }

    static RunScore d_run;

    static RunScore Run
    {
        get
        {
            if (d_run == null || d_run.battleInfo != GameDataMng.BattleInfo)
            {
                d_run = new RunScore();
                d_run.battleInfo = GameDataMng.BattleInfo;
            }
            return d_run;
        }
    }

    public static int Kills
    {
        get { return Run.kills; }
        set { Run.kills = value; }
    }

    public static int Score
    {
        get { return Run.score; }
        set { Run.score = value; }
    }

    public static float Mileage
    {
        get { return Run.mileage; }
        set { Run.mileage = value; }
    }

    public static float GameTime
    {
        get { return Run.gameTime; }
        set { Run.gameTime = value; }
    }

    /// <summary>
    /// The HUD's hearts follow the HP: one shown for each whole point left.
    /// </summary>
    public static float Hp
    {
        get { return Run.hp; }
        set
        {
            Run.hp = value;
            if (GSPanelMain.instance != null)
            {
                GSPanelMain.instance.UpdateHealthPoint((int)value);
            }
        }
    }

    /// <summary>
    /// The selected role's HP.
    /// </summary>
    public static float HpMax
    {
        get { return UserInfoUtil.GetRoleSelected().hp; }
    }

    /// <summary>
    /// The selected role's hearts, shown as the HUD's heart icons.
    /// </summary>
    public static int HpAmountMax
    {
        get { return UserInfoUtil.GetRoleSelected().heart; }
    }

    public static float vehicleArmor
    {
        get { return Run.vehicleArmor; }
        set { Run.vehicleArmor = value; }
    }

    public static float vehicleArmorMax
    {
        get { return Run.vehicleArmorMax; }
        set { Run.vehicleArmorMax = value; }
    }

    /// <summary>
    /// Gold earned by distance: one a metre.
    /// </summary>
    public static float Gold
    {
        get { return Mileage; }
    }

    /// <summary>
    /// Gold earned by score: one a point.
    /// </summary>
    public static float Money
    {
        get { return Score; }
    }

    /// <summary>
    /// What the run pays into the profile: both kinds of gold.
    /// </summary>
    public static int totalGold
    {
        get { return (int)(Gold + Money); }
    }

    /// <summary>
    /// The run's score on the leaderboard: points plus whole metres.
    /// </summary>
    public static int totalScore
    {
        get { return Score + (int)Mileage; }
    }

    public static bool isContainsKey(int decorationId)
    {
        return Run.decorations.ContainsKey(decorationId);
    }

    public static float GetDecorationValue(int decorationId)
    {
        return Run.decorations[decorationId];
    }
}
