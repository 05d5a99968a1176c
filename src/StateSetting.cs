/*
 * Start finds the three buttons and caches the two toggle labels. Each toggle click flips one flag
 * in GameDataMng.UserSetting, calls SetMusicAndVoice and redraws both labels. The labels are
 * always read back from the stored flags, and the screen keeps no copy of its own.
 */
using UnityEngine;

/// <summary>
/// Settings screen: music and sound on/off, kept in the user's Setting and applied through
/// UIStateManager.SetMusicAndVoice.
/// </summary>
public class StateSetting : SceneState
{
    private UILabel labelMusic;
    private UILabel labelSound;

    void Start()
    {
        GameObject buttonMusic = GenericHelper.FindChildByName(gameObject, "Button - Music", true);
        GameObject buttonSound = GenericHelper.FindChildByName(gameObject, "Button - Sound", true);
        GameObject buttonReturn = GenericHelper.FindChildByName(gameObject, "Button - Return", true);
        labelMusic = GenericHelper.FindChildWidgetByName<UILabel>(buttonMusic, "Label", true);
        labelSound = GenericHelper.FindChildWidgetByName<UILabel>(buttonSound, "Label", true);

        UIEventListener.Get(buttonMusic).onClick = OnMusic;
        UIEventListener.Get(buttonSound).onClick = OnSound;
        UIEventListener.Get(buttonReturn).onClick = OnReturn;

        // This has to run after the labels are found, because ShowSetting writes to both of them.
        ShowSetting();
    }

    void ShowSetting()
    {
        labelMusic.text = GameDataMng.UserSetting.IsMusicEnable() ? "音乐：开" : "音乐：关";
        labelSound.text = GameDataMng.UserSetting.IsAudioEnable() ? "音效：开" : "音效：关";
    }

    void OnMusic(GameObject go)
    {
        // While music is enabled this passes 0, and otherwise it passes 1.
        GameDataMng.UserSetting.SetMusic(GameDataMng.UserSetting.IsMusicEnable() ? 0 : 1);
        UIStateManager.share.SetMusicAndVoice();
        ShowSetting();
    }

    void OnSound(GameObject go)
    {
        // This is the same toggle as OnMusic, applied to sound effects.
        GameDataMng.UserSetting.SetAudio(GameDataMng.UserSetting.IsAudioEnable() ? 0 : 1);
        UIStateManager.share.SetMusicAndVoice();
        ShowSetting();
    }

    void OnReturn(GameObject go)
    {
        UIStateManager.share.ToStateLast();
    }
}
