/*
 * Owns the in-game UI states and is reached through the static Share, which Awake sets. Start
 * calls OnEnter, which registers each panel as a child state under AncherCenter. It also enters
 * the main panel and the timer directly, so both run beside whichever state ChangeToState selects.
 * The To methods switch to the pause, relive, final and mission screens, Exit switches to none,
 * and Update forwards OnUpdate every frame.
 */
using UnityEngine;

public class GSStateManager : SceneState
{
    static GSStateManager mShare;

    public GameObject AncherCenter;
    public GameObject panelGame;
    public GameObject panelRelive;
    public GameObject panelPause;
    public GameObject panelFinal;
    public GameObject panelSettings;
	public GameObject panelSuccess;
    public GameObject panelFailure;
    public GameObject panelMissionSituation;
    public GameObject panelTimer;
	
    private GSPanelMain mStateMain;
    private GSPause mStatePause;
    private GSPanelRelive mStateRelive;
    private StateFinal mStateFinal;
    private GSTimer mStateTimer;
    private GSMissionFailure mStateMissionFailure;
    private GSMissionSituation mStateMissionSituation;
    public static GSStateManager Share
    {
        get
        {
            return mShare;
        }
    }

    public void ToMainGame()
    {
    }

    public void ToPause()
    {
        ChangeToState(mStatePause);
    }

    public void ToFinal()
    {
        ChangeToState(mStateFinal);
    }

    public void ToFailure()
    {
    }

    public void ToRelive()
    {
        ChangeToState(mStateRelive);
    }


    public void ToMissionSituation()
    {
        ChangeToState(mStateMissionSituation);
    }

    public void ToMissionFailure()
    {
        ChangeToState(mStateMissionFailure);
    }

    /// <summary>
    /// Starts the shared 3-2-1 countdown and runs finish when it ends. The timer state's
    /// mStateCurrent must be a GSTimer, or the cast throws.
    /// </summary>
    public void SetTimer(System.Action finish)
    {
        ((GSTimer)mStateTimer.mStateCurrent).StartCountDown(finish);
    }

    public void Exit()
    {
        ChangeToState(null);
    }

    /// <summary>
    /// Set in Awake so that other components' Start methods can already use Share.
    /// </summary>
    void Awake()
    {
        mShare = this;
    }

    // Use this for initialization
    void Start()
    {
        OnEnter();
    }

    public override void OnEnter()
    {
        AddStates();
        mStateMain.OnEnter();
        mStateTimer.OnEnter();
    }

    void AddStates()
    {
        mUIRoot = AncherCenter;
        mStateMain = AddChild<GSPanelMain>(panelGame);
        mStatePause = AddChild<GSPause>(panelPause);
        mStateRelive = AddChild<GSPanelRelive>(panelRelive);
        mStateFinal = AddChild<StateFinal>(panelFinal);
        mStateTimer = AddChild<GSTimer>(panelTimer);
        mStateMissionSituation = AddChild<GSMissionSituation>(panelMissionSituation);
        mStateMissionFailure = AddChild<GSMissionFailure>(panelFailure);
    }

    // Update is called once per frame
    void Update()
    {
        OnUpdate();
    }

    /// <summary>
    /// Main and timer are entered outside ChangeToState, so they are left here explicitly before
    /// the base leave.
    /// </summary>
    public override void OnLeave()
    {
        mStateMain.OnLeave();
        mStateTimer.OnLeave();
        base.OnLeave();
    }
}
