/*
 * Runs the scene state shown when a finite-stage mission is lost. It switches to the failure
 * music, binds four buttons and fills the failure text from the current stage's mission config.
 * Three buttons load the main menu, with chooseModel choosing which screen opens there (shop,
 * character or challenge). The fourth spends energy and reloads the shooting level.
 */
using UnityEngine;

public class GSMissionFailure : SceneState {

	// Use this for initialization
	void Start ()
    {
        ShootManager.instance.SetMusicAndVoice(ShootManager.instance.missionFailMusic);
		Init ();
	}

    private void Init()
	{
		GameObject Weapon = GenericHelper.FindChildByName (gameObject, "Button - WeaponUpgrade", true);
        GameObject Role   = GenericHelper.FindChildByName(gameObject, "Button - RoleUpgrade", true);
        GameObject Return = GenericHelper.FindChildByName (gameObject, "Button - Return", true);
        GameObject PlayAgain = GenericHelper.FindChildByName(gameObject, "Button - Playagain", true);

		UIEventListener.Get (Weapon).onClick = delegate(GameObject go) {OnButtonWeaponUpgrade();};
        UIEventListener.Get(Role).onClick = delegate(GameObject go) { OnButtonRoleUpgrade(); };
		UIEventListener.Get (Return).onClick = delegate(GameObject go) {OnButtonReturn();};
		UIEventListener.Get (PlayAgain).onClick = delegate(GameObject go) {OnRestart();};

		GameObject failmission = GenericHelper.FindChildByName(gameObject, "MissionFail",true);
		UILabel label = GenericHelper.FindChildWidgetByName<UILabel>(failmission, "Label1", true);

		// The description is written only when the label exists and the stage has a config;
		// otherwise the label keeps its scene text.
		if (label) 
		{
			StageFiniteMissionConfig config = GameDataMng.GameInfo.StageFiniteMissionConfigs[GameRuntimeData.stageIDFinite];
			if(config != null)
			{
				label.text = config.description;
			}
		}

        GameRuntimeData.SetDailyMission("MilageInFinite", (int)GameScore.Mileage);
	}

	void OnButtonWeaponUpgrade()
	{
        GameRuntimeData.chooseModel = (int)UIStateId.Shop;
        SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");
	}
    void OnButtonRoleUpgrade()
	{
        GameRuntimeData.chooseModel = (int)UIStateId.Character;
        SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");
	}
	void OnButtonReturn()
	{
        GameRuntimeData.chooseModel = (int)UIStateId.Challenge;
        SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");
	}
	public void OnRestart()
	{
		// With zero or negative energy the click does nothing and no message is shown. Otherwise
		// one energy is used and the daily Finite mission gets a count of 1 before the level
		// loads.
		if (EnergyHelper.Energy <= 0) return;
		EnergyHelper.UseEnergy();
        GameRuntimeData.SetDailyMission("Finite", 1);
		SceneManager.Share.GotoNextSceneViaPreLoading("ShootLevel_2_1");
	}

}
