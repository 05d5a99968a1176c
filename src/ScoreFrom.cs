/// <summary>
/// What the last score came from (GSPanelMain.sf): picks the doubled score sprite for the weapon's
/// special addition type.
/// </summary>
public enum ScoreFrom
{
    obstacle,
    boss,
}
