/*
 * Runs the start scene's UI states: Awake publishes the instance as Share, and Start enters and
 * then switches to the account panel. OnEnter registers the account panel under AncherCenter and
 * starts the scene music.
 */
using UnityEngine;

public class GameStartManager : SceneState
{
    static GameStartManager mShare;

    public GameObject AncherCenter;
    public GameObject panelAccount;
    private StateAccount mStateAccount;

    public static GameStartManager Share
    {
        get
        {
            return mShare;
        }
    }

    public void ToAccount()
    {
        ChangeToState(mStateAccount);
    }

    public void Exit()
    {
        ChangeToState(null);
    }

    void Awake()
    {
        mShare = this;
    }

    // Use this for initialization
    void Start()
    {
        OnEnter();
        ToAccount();
    }

    public override void OnEnter()
    {
        AddStates();

        AudioSource gameStartSource = gameObject.GetComponent<AudioSource>();
        if (GameDataMng.UserSetting.IsMusicEnable())
        {
            // Scales the volume already set on the source; e.g. 0.8 with a MusicVolume of 0.5
            // plays at 0.4.
            gameStartSource.volume *= GameDataMng.UserSetting.MusicVolume;
            gameStartSource.Play();
        }
        else
        {
            // With music off, the source is muted as well as stopped.
            gameStartSource.mute = true;
            gameStartSource.Stop();
        }
    }

    void AddStates()
    {
        mUIRoot = AncherCenter;
        mStateAccount = AddChild<StateAccount>(panelAccount);
    }

    // Update is called once per frame
    void Update()
    {
        OnUpdate();
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }
}
