// Starts the game as the host does (the first scene, a few frames) with the profile kept in a fresh folder,
// and drives it through the host's commands.
using System;
using System.Collections.Generic;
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
        UnityEngine.Random.InitState(1);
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

    /// <summary>A new player past the guide on the home page; ready sets the profile up first.</summary>
    public static UserInfo Home(Action<UserInfo> ready = null)
    {
        Login(NewName());
        UserInfo user = GameDataMng.UserInfo;
        user.finishGuide = true;
        if (ready != null) ready(user);
        UIStateManager.share.ToStateHomePage();
        Engine.Run(0.2f);
        return user;
    }

    /// <summary>From the home page into an endless run (stage 0) or that campaign stage, opened first,
    /// until the run's scene is built.</summary>
    public static UserInfo StartRun(Action<UserInfo> ready = null, int stage = 0)
    {
        UserInfo user = Home(ready);
        if (stage == 0)
        {
            Click("ButtonInfinite");
            Engine.Run(0.2f);
            Click("ButtonStart");
        }
        else
        {
            user.StageMission[stage].locked = 1;
            Click("ButtonFinite");
            Engine.Step();
            Click("Reward" + (stage - 1));
            Engine.Step();
            Click("ButtonAcquire");
        }
        Debug.Errors.Clear();
        Engine.Run(0.6f);
        Assert.Equal("ShootLevel_2_1", Engine.SceneName);
        return user;
    }

    /// <summary>StartRun, then past the start camera with the player at full speed.</summary>
    public static UserInfo Running(Action<UserInfo> ready = null, int stage = 0)
    {
        UserInfo user = StartRun(ready, stage);
        Engine.Run(3f);
        Assert.Equal(PlayerShoot.PlayerStatus.Running, PlayerShoot.instance.status);
        return user;
    }

    /// <summary>The menu scene built again with chooseModel set, as a run's end does.</summary>
    public static void BackToMenu(int chooseModel)
    {
        GameRuntimeData.chooseModel = chooseModel;
        Application.LoadLevel("MainMenu");
        Engine.Run(0.5f);
    }

    /// <summary>The profile as saved.</summary>
    public static UserInfo Saved()
    {
        return GameSaveLoadMng.loadStringFromFile<UserInfo>(Utility.GetAccountPath(GameDataMng.UserInfo.Account), false);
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

    /// <summary>Taps one object (of several with one name), as NGUI's camera would.</summary>
    public static void Tap(GameObject go)
    {
        Assert.True(go.activeInHierarchy && go.GetComponent<Collider>().enabled, "can't tap " + go.name);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Engine.Step();
    }

    /// <summary>Runs frames of a run, first clearing the enemies and pickups its map rolls; those in
    /// keep stay, and so does the loot enemies leave (it lies in the enemies' group).</summary>
    public static void RunQuiet(float seconds, ICollection<GameObject> keep = null)
    {
        int frames = Mathf.RoundToInt(seconds * 30);
        for (int i = 0; i <= frames; i++)
        {
            foreach (Barrier b in UnityEngine.Object.FindObjectsOfType<Barrier>())
                if (keep == null || !keep.Contains(b.gameObject)) UnityEngine.Object.DestroyImmediate(b.gameObject);
            foreach (Drop d in UnityEngine.Object.FindObjectsOfType<Drop>())
                if ((keep == null || !keep.Contains(d.gameObject)) && d.transform.parent.name == "Neutrals") UnityEngine.Object.DestroyImmediate(d.gameObject);
            if (i < frames) Engine.Step();
        }
    }
}
