using Thrift.Protocol;

/// <summary>
/// The player's sound settings, kept on this device: music and sound effects each on (1) or off
/// (0). A volume is 1 while its sound is on and 0 while it is off.
/// </summary>
public class Setting
{
    const string FileName = "setting.json";

    [TDataMember(1)]
    public int Music = 1;

    [TDataMember(2)]
    public int Audio = 1;

    public float MusicVolume
    {
        get { return Music; }
    }

    public float AudioVolume
    {
        get { return Audio; }
    }

    public static Setting Load()
    {
        return GameSaveLoadMng.loadStringFromFile<Setting>(FileName, false) ?? new Setting();
    }

    public bool IsMusicEnable()
    {
        return Music == 1;
    }

    public bool IsAudioEnable()
    {
        return Audio == 1;
    }

    public void SetMusic(int on)
    {
        Music = on;
        Save();
    }

    public void SetAudio(int on)
    {
        Audio = on;
        Save();
    }

    void Save()
    {
        GameSaveLoadMng.saveStringToFile(FileName, this, false);
    }
}
