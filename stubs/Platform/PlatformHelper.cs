// Stand-in for the platform SDK (store account and sign-in): no platform is reachable here, so its
// login does nothing but say so.
using UnityEngine;

public class PlatformHelper
{
    /// <summary>The platform the game runs on.</summary>
    public static RuntimePlatform PlatType
    {
        get { return Application.platform; }
    }

    public void Login()
    {
        Debug.Log("platform login is not available here");
    }
}

public static class PlatformFactory
{
    static readonly PlatformHelper helper = new PlatformHelper();

    public static PlatformHelper getPlatformHelper()
    {
        return helper;
    }
}
