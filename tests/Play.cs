// Starts the game as the host does (the first scene, a few frames) with the profile kept in a fresh folder,
// and drives it through the host's commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    static Play()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
    }

    /// <summary>A name no earlier test has used.</summary>
    public static string NewName()
    {
        return "p" + Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    public static void Start()
    {
        Debug.Errors.Clear();
        Engine.Start("GameStart");
        Engine.Run(0.1f);
    }

    /// <summary>Enters the game with the name on the account screen. A day's first entry opens the notice
    /// and the sign-in; unless stopAtNotice, they are passed (the day's card taken) on to the home page.</summary>
    public static void Login(string name, bool stopAtNotice = false)
    {
        Start();
        Assert.True(Commands.Type("InputAccount " + name));
        Assert.True(Commands.Click("btnEnter"));
        Engine.Run(0.5f);
        if (!stopAtNotice && Find("NextVersionTime") != null)
        {
            Click("ButtonConfirm");
            Engine.Run(0.2f);
            Click("ButtonSignin");
            Engine.Run(0.2f);
            Click("Panel - RewardShow(Clone)/ButtonConfirm");
            Engine.Run(0.5f);
        }
    }

    public static GameObject Find(string path)
    {
        return Commands.FindActive(path);
    }

    public static string Label(string path)
    {
        GameObject go = Find(path);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    public static void Click(string path)
    {
        Assert.True(Commands.Click(path), "can't click " + path);
    }
}
