/// <summary>
/// State shared by the main menu screens.
/// </summary>
public static class MainMenuManager
{
    /// <summary>True while the main menu is still loading; the home page clears it on start.</summary>
    public static bool isLoading;
}
