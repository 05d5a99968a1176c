/*
 * Builds and switches the front-end menu screens and runs the menu background music. On entry,
 * AddStates wraps each inspector-assigned panel in its state object, then the first screen is
 * chosen: the loading screen if the intro comic is finished, otherwise the comic. The To...
 * methods switch between those screens through ChangeToState. Some of them then call into the
 * state that became current. Other code reaches the manager through the static share property,
 * which Awake fills. The public changeMusic flag is read once per frame in Update to swap and
 * replay the music track.
 */
using UnityEngine;

public class UIStateManager : SceneState
{
    /// <summary>
    /// Set in Awake, so share returns null for any caller that runs before this component has
    /// awoken.
    /// </summary>
    static UIStateManager mShare;
    public GameObject AnchorCenter;
	public GameObject panel_Loading;
	public GameObject panel_Attendance;//签到
	public GameObject panel_Shop;//商店
	public GameObject panel_Mission;//任务
	public GameObject panel_MainMenu;//主菜单
	public GameObject panel_HomePage;
	public GameObject panel_Setting; //设置
	public GameObject panel_Charge;//充值
	public GameObject panel_Notice;//系统公告
	public GameObject Panel_Prepare;//战前准备
	public GameObject panel_Stage;//游戏列表界面
	public GameObject panel_CharacterUpgrade;//角色界面   角色强化 养成
	public GameObject panel_Common;
	public GameObject panel_Rank;
	public GameObject panel_Treasure;
	public GameObject panel_Decoration;
	public GameObject panel_Fragment;
	public GameObject panel_HappyTime;
	public GameObject Panel_WonderfulActivity;
	public GameObject panel_ChooseMode;
	public GameObject panel_StateChallenge;
	public GameObject panel_StagePrepare;
	public GameObject panel_StarReward;
	public GameObject panel_DrawStarReward;
	public GameObject panel_ComicShow;
	public GameObject panel_Skate;
	public GameObject panel_Awesome;
	public GameObject panel_Milestone;
	
	public bool changeMusic;
	
	//music
	public AudioClip musicInAccount;
	public AudioClip musicInMainMenu;
	public AudioSource currentMusic;
	
	public static UIStateManager share
	{
		get
		{
			return mShare;
		}
	}
	
	private StateLoading  mStateLoading;
	private StateAttendance mStateAttendance;
	private StateWeapon mStateShop;
	private StateMission mStateMission;
	private StateMainMenu mStateMainMenu;
	private StateHomePage mStateHomePage;
	private StateRank mStateRank;
	private StateSetting mStateSetting;
	private StateCharge mStateCharge;
	private StateNotice mStateNotice;	
	private StatePrepare mStatePrePare;
	private StateStation mStateStation;
	private StateCharacterUp mStateCharacterUpgrade;
	private StateTreasure mStateTreasure;
	private StateHappyTime mStateHappyTime;	
	private StateActivity mStateActivity;
	private StateChooseMode mStateChooseMode;
	private StateStage mStateChallenge;
	private StagePrepare mStagePrepare;
	private StateStarReward mStateStarReward;
	private StateDrawStar mStateDrawStar;
	private StateComicShow mStateComic;
	private StateSkate mStateSkate;
	private UIAwesome mStateAwesome;
	private StateMilestone mStateMilestone;
	
	private UIMainCommon mStateCommon;
	
    /// <summary>
    /// The shared SceneState.mUIRoot is assigned before any AddChild call, and each panel field
    /// must be set in the inspector. Runs on every OnEnter, so a second entry builds all the states
    /// again.
    /// </summary>
    void AddStates()
    {
		SceneState.mUIRoot = AnchorCenter;
		
		mStateLoading  			= AddChild<StateLoading>(panel_Loading);
        mStateAttendance 		= AddChild<StateAttendance>(panel_Attendance);
        mStateShop 				= AddChild<StateWeapon>(panel_Shop);
        mStateMission 			= AddChild<StateMission>(panel_Mission);
		mStateMainMenu 			= AddChild<StateMainMenu>(panel_MainMenu);
		mStateSetting 			= AddChild<StateSetting>(panel_Setting);
		mStateCharge 			= AddChild<StateCharge>(panel_Charge);
		mStateRank 				= AddChild<StateRank>(panel_Rank);
		mStateNotice 			= AddChild<StateNotice>(panel_Notice);
		mStatePrePare 			= AddChild<StatePrepare>(Panel_Prepare);
		mStateStation 			= AddChild<StateStation>(panel_Stage);
		mStateCharacterUpgrade 	= AddChild<StateCharacterUp>(panel_CharacterUpgrade);
		mStateHomePage			= AddChild<StateHomePage>(panel_HomePage);
		mStateCommon 			= AddChild<UIMainCommon>(panel_Common);
		mStateTreasure 			= AddChild<StateTreasure>(panel_Treasure);
		mStateHappyTime 		= AddChild<StateHappyTime>(panel_HappyTime);
		mStateActivity 			= AddChild<StateActivity>(Panel_WonderfulActivity);
		mStateChooseMode		= AddChild<StateChooseMode>(panel_ChooseMode);
		mStateChallenge 		= AddChild<StateStage>(panel_StateChallenge);
		mStagePrepare 			= AddChild<StagePrepare>(panel_StagePrepare);
		mStateStarReward 		= AddChild<StateStarReward>(panel_StarReward);
		mStateDrawStar 			= AddChild<StateDrawStar>(panel_DrawStarReward);
		mStateComic 			= AddChild<StateComicShow>(panel_ComicShow);
		mStateSkate 			= AddChild<StateSkate>(panel_Skate);
		mStateAwesome 			= AddChild<UIAwesome>(panel_Awesome);
		mStateMilestone 		= AddChild<StateMilestone>(panel_Milestone);
    }
	
	public StateMainMenu GetMainMenu()
	{
		return mStateMainMenu;
	}
	
    public void ToAttendance()
    {
		ChangeToState(mStateAttendance);
	}
	
	/// <summary>
	/// The cast expects the happy-time state to report itself as its own current state once the
	/// switch is done. idx picks the sub-panel to show.
	/// </summary>
	public void ToStateHappyTime(int idx)
	{
		ChangeToState(mStateHappyTime);
		var happy = (StateHappyTime)mStateHappyTime.mStateCurrent;
		happy.SwitchPanel(idx);
	}
	
	public void ToStateActivity()
	{
		ChangeToState(mStateActivity);
	}
	
	public void ToStateMission()
	{
		ChangeToState(mStateMission);	
	}
	
	public void ToStateMainMenu()
	{
		ChangeToState(mStateMainMenu);	
	}
	
	public void ToStateRank()
	{
		ChangeToState(mStateRank);	
	}
	
	public void ToStateHomePage()
	{
		ChangeToState(mStateHomePage);
	}
	
	/// <summary>
	/// Calls the home page's leave handler directly without switching state, so the current state
	/// stays as it was.
	/// </summary>
	public void DestroyHomePage(){
		mStateHomePage.OnLeave();	
	}
	
	public void ToStateSetting()
	{
		ChangeToState(mStateSetting);	
	}
	
	/// <summary>
	/// The index is stored in GameRuntimeData before the switch, so it is already in place when the
	/// charge state is entered. It is then passed to SwitchPanel as well.
	/// </summary>
	public void ToStateCharge(int idx)
	{
		GameRuntimeData.chargeChooseId = idx;
		
		ChangeToState(mStateCharge);	
		var charge = (StateCharge)mStateCharge.mStateCurrent;
		charge.SwitchPanel(idx);
	}

	/// <summary>
	/// Switches to the awesome screen first and then runs its purchase handler on the state that
	/// became current.
	/// </summary>
	public void UpdateAwesome(){
		ChangeToState(mStateAwesome);
		UIAwesome a = (UIAwesome)mStateAwesome.mStateCurrent;
		a.OnBuyAwesome();
	}
	
	public void ToStateNotice()
	{
		ChangeToState(mStateNotice);	
	}
	
	public void ToStateRoleUpgrade()
	{
		ChangeToState(mStateCharacterUpgrade);	
	}

    //ToStateShop
    public void ToStateShop()
    {
        ChangeToState(mStateShop);
    }
	
	public void ToStatePrepare()
	{
		ChangeToState(mStatePrePare);	
	}
	
	public void ToStateStage()
	{
		ChangeToState(mStateStation);	
	}
	
	public void ToStateTreasure()
	{
		ChangeToState(mStateTreasure);
	}
	
	public void ToStateChooseMode()
	{
		ChangeToState(mStateChooseMode);
	}
	
	public void ToStateChallenge()
	{
		ChangeToState(mStateChallenge);
	}
	
	public void ToStagePrepare()
	{
		ChangeToState(mStagePrepare);
	}
	
	public void ToStateStarReward(){
		ChangeToState(mStateStarReward);
	}
	
	public void ToStateLoading()
	{
		ChangeToState(mStateLoading);
	}
	
	public void ToStateDrawStar()
	{
		ChangeToState(mStateDrawStar);
	}

	public void ToStateSkate(){
		ChangeToState(mStateSkate);
	}
	
	public void ToStateAwesome()
	{
		ChangeToState(mStateAwesome);
	}
	
	public void ToStateMilestone()
	{
		ChangeToState(mStateMilestone);
	}
	
	//显示金钱钻石体力
	public void ShowCommon(bool enable = true)
	{
		if( enable )
		{
			if( mStateCommon )
			{
				mStateCommon.OnLeave();
				mStateCommon.OnEnter();
			}
				
		}
		else
		{
			mStateCommon.OnLeave();
		}
	}
	
	/// <summary>
	/// Does nothing unless the charge screen is the active top-level state, so a refresh request
	/// from elsewhere is ignored.
	/// </summary>
	public void RefreshCharge()
	{
		if(mStateCurrent == mStateCharge)
		{
			StateCharge state = (StateCharge)mStateCurrent.mStateCurrent;
			state.Refresh();
		}
	}
	
	//刷新弹药
	public void freshWeapon(){
		if(mStateCurrent == mStateShop){
			mStateShop.fresh();
		}
	}

	public void ToCharcterUp(){
		ChangeToState(mStateCharacterUpgrade);
	}
	
	/// <summary>
	/// Resets the missions before GameRuntimeData is cleared.
	/// </summary>
	public void Reset()
	{
		mStateMission.ResetMission();
		GameRuntimeData.Clear();
	}

	/// <summary>
	/// Returns the current state one level below the manager's own current state, that is, the
	/// active screen's inner state.
	/// </summary>
	public BaseState GetCurrent()
	{
		return mStateCurrent.mStateCurrent;
	}

	void Awake()
	{
		mShare = this;
	}

	// Use this for initialization
	void Start () 
	{
		// OnEnter runs first because it fetches currentMusic from this object's AudioSource, which
		// the lines below use.
		OnEnter();
		
		//设置背景音乐
		if(currentMusic.clip == null){
			currentMusic.clip = musicInMainMenu;
		}
		
		if(currentMusic){
			if(GameDataMng.UserSetting.IsMusicEnable()){
				// The volume is scaled by the user's setting, not set to it: a stored setting of
				// 0.5 turns an inspector volume of 0.8 into 0.4.
				currentMusic.volume *= GameDataMng.UserSetting.MusicVolume;
				currentMusic.Play();
			}
			else{
				currentMusic.mute = true;
				currentMusic.Stop();
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		OnUpdate();
		// The flag is cleared before use, so one request causes exactly one track change and
		// replay.
		if(changeMusic){
			changeMusic = false;
			SetCurrentMusic(GameRuntimeData.chooseModel);
			if(currentMusic!=null)
			currentMusic.Play();
		}
	}
	
	public override void OnEnter()
	{   
		AddStates();
		
		//新手动画判断
		if(GameDataMng.UserInfo.finishComic){
			ChangeToState(mStateLoading);
		}
		else{
			ChangeToState(mStateComic);
		}
		
		changeMusic = false;
		currentMusic = gameObject.GetComponent<AudioSource>();
	}
	
	/// <summary>
	/// Mode 0 selects musicInAccount. Modes 1 and 4 select musicInMainMenu. Any other value leaves
	/// the current clip unchanged.
	/// </summary>
	public void SetCurrentMusic(int model){
		if(model == 0){ //剧情模式  
			currentMusic.clip = musicInAccount;
		}
		
		else if(model == 4 || model == 1){		//过关模式
			currentMusic.clip = musicInMainMenu;
		}
	}
	
	public void SetAudioSource(){
		currentMusic = gameObject.GetComponent<AudioSource>();
	}
	
	public void SetMusicAndVoice(){
		if(GameDataMng.UserSetting.IsMusicEnable()){//打开音乐
			// The track is restarted only when the clip changes or nothing plays (music turned back
			// on), so music that is already playing is not interrupted.
			if(currentMusic.clip != musicInMainMenu || !currentMusic.isPlaying){
				currentMusic.mute = false;
				currentMusic.Stop();
				currentMusic.clip = musicInMainMenu;
				currentMusic.Play();
			} 
		}
		else{
			// Clearing changeMusic stops Update from restarting the music on the next frame after
			// it has been turned off.
			changeMusic = false;
			SetAudioSource();
			AudioSource temp = currentMusic;
			temp.clip = musicInMainMenu;
			temp.Stop();
		}
		
		// Writes the audio setting back as 1 or 0 according to its own enabled check.
		if(GameDataMng.UserSetting.IsAudioEnable()){
			GameDataMng.UserSetting.SetAudio(1);		//defalut
		}
		else{
			GameDataMng.UserSetting.SetAudio(0);
		}
	}
}
