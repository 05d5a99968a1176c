/*
 * Pauses the shooter: on start it wires the three buttons, pauses the weapon audio, blocks input
 * and sets Time.timeScale to 0. Resume leaves the state and runs the GSTimer countdown before
 * ApplyResume restores time and input. Restart spends energy and loads the level only after the
 * save completes, and main menu loads the menu scene.
 */
using UnityEngine;

[AddComponentMenu("UI/GS Pause")]
public class GSPause : SceneState
{
    public GameObject buttonResume;
    public GameObject buttonRestart;
    public GameObject buttonMainMenu;
    /// <summary>
    /// Message box text shown when an Infinite-mode restart lacks energy.
    /// </summary>
    const string tip = "您的体力不足";
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(buttonResume).onClick = OnResume;
        UIEventListener.Get(buttonRestart).onClick = OnRestart;
        UIEventListener.Get(buttonMainMenu).onClick = OnMainMenu;

        Arsenal.instance.GetCurrentWeapon().GetComponent<Weapon>().PauseAudio();

        ShooterInput.Instance.AcceptInput = false;

        Time.timeScale = 0;
    }

    void OnResume(GameObject go)
    {
        // With the collider disabled, further clicks can't start more than one countdown.
        buttonResume.GetComponent<BoxCollider>().enabled = false;
        GSStateManager.Share.Exit();
        GSStateManager.Share.SetTimer(ApplyResume);
    }

    void ApplyResume()
    {
        // While a guide is running from the pause, time stays frozen at 0 but input is accepted.
        // Otherwise time returns to 1 and input is enabled in either stage mode.
        if (!GameRuntimeData.isGuidingFromPause)
        {
            Time.timeScale = 1;

            if (GameDataMng.UserInfo.StageMode == StageModeType.Infinite)
            {

                ShooterInput.Instance.AcceptInput = true;
            }
            else
            {

                ShooterInput.Instance.AcceptInput = true;
            }
        }
        else
        {
            Time.timeScale = 0;
            ShooterInput.Instance.AcceptInput = true;
        }

        GSPanelMain.instance.SetPauseButton(true);
    }



    void OnRestart(GameObject go)
    {
        // Infinite mode needs Energy of at least 1 and also records the daily mission, while
        // Finite mode needs Energy above 0. In both, the level loads from the Save callback, so
        // only after saving.
        int energyToUse = 1;
        GameRuntimeData.GuideGroupDisabled();

        buttonRestart.GetComponent<BoxCollider>().enabled = false;

        if (GameDataMng.UserInfo.StageMode == StageModeType.Infinite)
        {
            if (EnergyHelper.Energy < energyToUse)
            {
                UIMessageBox.Create(new MessageBoxData(tip), null);
            }
            else
            {
                UserInfoUtil.UseEnergy();
                GameRuntimeData.SetDailyMission("Infinite", 1);
                UserInfoUtil.Save(() =>
                {
                    SceneManager.Share.GotoNextSceneViaPreLoading("ShootLevel_2_1");
                });
            }
        }
        else
        {
            if (EnergyHelper.Energy > 0)
            {
                EnergyHelper.UseEnergy();

                UserInfoUtil.Save(() =>
                {
                    SceneManager.Share.GotoNextSceneViaPreLoading("ShootLevel_2_1");
                });
            }
            else
            {
                MessageBoxData Energydata = new MessageBoxData();
                Energydata.body = "体力不足!";
                Energydata.Single = true;
                UIMessageBox.Create(Energydata, null);
            }

        }
    }

    void OnMainMenu(GameObject go)
    {
        buttonMainMenu.GetComponent<BoxCollider>().enabled = false;
        GameRuntimeData.chooseModel = (int)SelectModel.SINGLEPLAYER;
        GameRuntimeData.GuideGroupDisabled();
        SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");
    }
}
