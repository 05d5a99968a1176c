/// <summary>
/// Game mode stored in GameRuntimeData.chooseModel when leaving a run; SINGLEPLAYER has the value
/// of UIStateId.MainMenu, so the menu opens on the main menu.
/// </summary>
public enum SelectModel
{
    SINGLEPLAYER = 0
}
