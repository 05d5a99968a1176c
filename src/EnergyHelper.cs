/// <summary>
/// The player's energy: the regular energy, which refills one point every RecoverSeconds up to
/// MaxEnergy, plus the extra energy from rewards and purchases (UserInfo.AddtionalEnergy), which
/// has no cap. UserInfo.LastEnergyTime is the second at which the regular energy was last empty,
/// so a new profile (0) starts full.
/// </summary>
public static class EnergyHelper
{
    public const int MaxEnergy = 15;
    public const int RecoverSeconds = 600;

    static int RegularEnergy
    {
        get
        {
            int recovered = (ServerTime.CurrentSecond - GameDataMng.UserInfo.LastEnergyTime) / RecoverSeconds;
            return recovered < MaxEnergy ? recovered : MaxEnergy;
        }
    }

    public static int Energy
    {
        get { return RegularEnergy + GameDataMng.UserInfo.AddtionalEnergy; }
    }

    /// <summary>
    /// Spends one point, the regular energy first.
    /// </summary>
    public static void UseEnergy()
    {
        int regular = RegularEnergy;
        if (regular >= MaxEnergy)
        {
            // A full store starts refilling from now.
            GameDataMng.UserInfo.LastEnergyTime = ServerTime.CurrentSecond - (MaxEnergy - 1) * RecoverSeconds;
        }
        else if (regular > 0)
        {
            // One point less has been recovered; the time towards the next point is kept.
            GameDataMng.UserInfo.LastEnergyTime += RecoverSeconds;
        }
        else if (GameDataMng.UserInfo.AddtionalEnergy > 0)
        {
            GameDataMng.UserInfo.AddtionalEnergy--;
        }
    }

    public static void AddEnergyInActivity(int amount)
    {
        GameDataMng.UserInfo.AddtionalEnergy += amount;
    }
}
