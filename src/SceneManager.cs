using UnityEngine;

/// <summary>
/// Changes scenes by asking the engine for them.
/// </summary>
public class SceneManager
{
    static SceneManager mShare;

    public static SceneManager Share
    {
        get
        {
            if (mShare == null)
            {
                mShare = new SceneManager();
            }
            return mShare;
        }
    }

    public void GotoNextScene(string sceneName)
    {
        // A scene left from the pause would otherwise start with time stopped.
        Time.timeScale = 1;
        Application.LoadLevel(sceneName);
    }

    /// <summary>
    /// There is no separate preloading scene, so this asks for the scene the same way.
    /// </summary>
    public void GotoNextSceneViaPreLoading(string sceneName)
    {
        GotoNextScene(sceneName);
    }
}
