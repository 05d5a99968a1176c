/// <summary>
/// Menu sections, stored as an int in GameRuntimeData.chooseModel; StateLoading opens the one it
/// names.
/// </summary>
public enum UIStateId
{
    MainMenu = 0,
    Stage = 1,
    Shop = 2,
    Character = 3,
    Skate = 4,
    Challenge = 5,
    Notice = 6
}
