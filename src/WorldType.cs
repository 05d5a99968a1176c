/// <summary>
/// Kind of a map section (MapSection.worldType). The first, the default, is the shooting run.
/// </summary>
public enum WorldType
{
    ShooterMode,
    ParkourMode,
    LandscapeScroll,
    BonusMode,
    FactoryMode,
    BossMode,
}
