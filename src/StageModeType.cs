/// <summary>
/// The kind of run the player enters. Finite is the campaign (stage missions count only in it),
/// Infinite the endless run.
/// </summary>
public enum StageModeType
{
    Finite = 0,
    Infinite = 1,
    SingleBossPlay = 2,
    Story = 3
}
