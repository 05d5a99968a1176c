using UnityEngine;

/// <summary>
/// Logging wrapper over the engine's Debug.
/// </summary>
public static class MyDebug
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            Debug.LogError(message);
        }
    }
}
