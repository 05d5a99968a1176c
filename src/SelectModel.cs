/// <summary>
/// Game mode stored in GameRuntimeData.chooseModel when leaving a run; SINGLEPLAYER has the value
/// of UIStateId.Stage, so the menu opens on the stage station.
/// </summary>
public enum SelectModel
{
    SINGLEPLAYER = (int)UIStateId.Stage
}
