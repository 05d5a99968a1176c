/// <summary>
/// Game-wide settings (Data/SystemData.json, one object).
/// </summary>
public class SystemData
{
    /// <summary>Seconds the player can't be hurt after a revive, and after a hit.</summary>
    public float resInvulTime;
    public float hitInvulTime;
}
