/// <summary>
/// The application's one-time setup, run when a scene starts without the login before it.
/// </summary>
public class AppInfo
{
    static AppInfo mInstance;

    public static AppInfo Get()
    {
        if (mInstance == null)
        {
            mInstance = new AppInfo();
        }
        return mInstance;
    }

    /// <summary>
    /// Nothing app-wide needs setting up here: the tables and the settings load when first read.
    /// </summary>
    public void Init()
    {
    }
}
