/*
 * Drives a mission-failure panel. Start caches the host object, and Init wires the restart,
 * main-menu and settings buttons and records the run's mileage for the daily mission. Restart
 * spends one energy, saves and reloads the shooting level. Main menu loads that scene, and
 * settings swaps this panel for the settings object.
 */
using UnityEngine;

[AddComponentMenu("UI/GS MissionFail")]
public class GSMissionFail : MonoBehaviour
{
	private GameObject mGameObject;
    public GameObject m_setting;

    void Awake()
    {
	}

	// Use this for initialization
	void Start ()
    {
		mGameObject = gameObject;
		Init ();
	}

	// Initializations
	void Init()
	{
		GameObject objBtnRestart = GenericHelper.FindChildByName(mGameObject, "Button - Restart", true);
		GameObject objBtnMMenu = GenericHelper.FindChildByName(mGameObject, "Button - MainMenu", true);
        GameObject objBtnSetting = GenericHelper.FindChildByName(mGameObject, "Button - Settings", true);

        GameRuntimeData.SetDailyMission("MilageInFinite", (int)GameScore.Mileage);

		UIEventListener.Get(objBtnRestart).onClick = OnButtonRestart;
		UIEventListener.Get(objBtnMMenu).onClick = OnButtonMainMenu;
        UIEventListener.Get(objBtnSetting).onClick = OnButtonSetting;
	}

	public void OnButtonRestart(GameObject go)
	{
        // Restart needs one energy. With less, the callback of the single-button message sends the
        // player to the main menu instead.
        int cost = 1;
        if (EnergyHelper.Energy < cost)
        {
            UIMessageBox.Create(gameObject, new MessageBoxData { body = "您的体力不足", Single = true }, (n) =>
            {
                OnButtonMainMenu(null);
            });
            return;
        }
        UserInfoUtil.UseEnergy();
            // Save gets a null callback, so the scene load below starts without waiting for it.
            UserInfoUtil.Save(null);
            SaveEnergyInfo();
    }

    void SaveEnergyInfo()
    {

        GameRuntimeData.chooseModel = (int)UIStateId.Shop;
        SceneManager.Share.GotoNextSceneViaPreLoading("ShootLevel_2_1");
    }

	public void OnButtonSetting(GameObject go)
	{
        m_setting.SetActive(true);
        gameObject.SetActive(false);
	}

	public void OnButtonMainMenu(GameObject go)
	{
		SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");
	}
}
