/*
 * Sets up a shooting run. Start publishes the component as the static instance and creates fresh
 * battle info. It then loads the player prefab for the selected costume, links its PlayerShoot to
 * the selected role's data and leaves the game Idle. IsRunning reports whether the status is
 * Running, and SetMusicAndVoice switches the clip on this object's AudioSource.
 */
using UnityEngine;

[AddComponentMenu("Shoot/Shoot Manager")]
public class ShootManager : MonoBehaviour
{
    public ShootManager()
    {
    }
    public static ShootManager instance
    {
        get;
        set;
    }
    public ShootStatus gameStatus
    {
        get;
        set;
    }

    public GameObject playerGameObject
    {
        get;
        set;
    }
    public Transform playerTransform
    {
        get;
        set;
    }
    public PlayerShoot playerScript
    {
        get;
        set;
    }

    // Music of the run's endings, played through this object's AudioSource.
    public AudioClip successMusic;
    public AudioClip failureMusic;
    public AudioClip missionFailMusic;


    private void Start()
    {
        instance = this;
        GameDataMng.BattleInfo = new BattleInfo();
        // When no user is loaded, the app info, game info, database, a user named "Test" and saved
        // settings are created here, so the lookups below have data.
        if (GameDataMng.UserInfo == null)
        {
            AppInfo.Get().Init();
            GameDataMng.GameInfo = new GameInfo();
            Database.instance.myInit();
            GameDataMng.UserInfo = new UserInfo("Test");
            GameDataMng.UserSetting = Setting.Load();
        }
        PlayerData playerData = UserInfoUtil.GetRoleSelected();
        int costumeId = GameDataMng.UserInfo.currentSelectCostume;
        // The costume config chosen by the user gives the Resources path of the player prefab.
        string gamePrefab = GameDataMng.GameInfo.CostumeConfigs[costumeId].gamePrefab;
        GameObject original = Resources.Load<GameObject>(gamePrefab);
        this.playerGameObject = (Object.Instantiate(original) as GameObject);
        if (this.playerGameObject != null)
        {
            // Copying the prefab's name removes the "(Clone)" suffix that Unity adds to
            // instantiated objects.
            this.playerGameObject.name = original.name;
            this.playerTransform = this.playerGameObject.transform;
            this.playerScript = this.playerGameObject.GetComponent<PlayerShoot>();
        }
        this.playerScript.playerData = playerData;
        // The battle speed comes from the role data assigned just before, so that assignment must
        // come first.
        GameDataMng.BattleInfo.Speed = this.playerScript.playerData.speed;
        this.gameStatus = ShootStatus.Idle;
    }

    public void SetAudio(bool enable)
    {
    }

    public bool IsRunning()
    {
        return this.gameStatus == ShootStatus.Running;
    }

    /// <summary>
    /// Switches the music to the clip, as UIStateManager.SetMusicAndVoice does in the menu: the
    /// track restarts only when the clip changes, and stays stopped while music is off.
    /// </summary>
    public void SetMusicAndVoice(AudioClip clip)
    {
        AudioSource music = gameObject.GetComponent<AudioSource>();
        if (GameDataMng.UserSetting.IsMusicEnable())
        {
            if (music.clip != clip)
            {
                music.Stop();
                music.clip = clip;
                music.Play();
            }
        }
        else
        {
            // With music off the clip is still stored, so music.clip always holds the latest
            // requested clip.
            music.clip = clip;
            music.Stop();
        }
    }
}
