/*
 * Tracks progress on the current Finite stage's mission and ends the stage when the count reaches
 * the config's starThree target. Other code reports events through MissionCount with a condition
 * name; only reports that match the stage's conditionType are added. Distance missions are fed
 * every frame from Update. Share exposes the instance set in Start, and GSPanelRelive reads
 * GetMissionNumber to choose between the mission situation and failure screens.
 */
using UnityEngine;

[AddComponentMenu("UI/GS StageMission")]
public class GSStageMission : MonoBehaviour {

    private StageFiniteMissionConfig missionConfig;
    public static GSStageMission Share;
    private int missionNumber;
    private string missionCondition;

    private GameObject mGameObject;
    private UISprite backGround;
    private UILabel label1;
    readonly string finishName = "FinishCamera";
    /// <summary>
    /// Keeps the finish sequence to a single run while the count keeps rising past the target.
    /// </summary>
    private bool isCompleteMission;
    private void Start()
    {
        Share = this;
        mGameObject = gameObject;
        Init();
    }

    private void Init()
    {
        // In Infinite mode the panel is hidden, but the config is still read below.
        if (GameDataMng.UserInfo.StageMode == StageModeType.Infinite)
        {
            gameObject.SetActive(false);
        }

        missionConfig = GameDataMng.GameInfo.StageFiniteMissionConfigs[GameRuntimeData.stageIDFinite];
        backGround = GenericHelper.FindChildWidgetByName<UISprite>(mGameObject, "Background");

        if (backGround)
        {
            backGround.spriteName = missionConfig.spriteName;
        }

        label1 = GenericHelper.FindChildWidgetByName<UILabel>(mGameObject, "Label1");
        if (label1)
        {
            label1.text = string.Format("X {0}",missionNumber.ToString());
        }

        missionCondition = missionConfig.conditionType;
    }

    private void UpdateMission()
    {
        // Non-distance Finite missions play the StageMissionbg animation on each counted event;
        // every call refreshes the count label.
        if (!IsDistanceContidion() && GameDataMng.UserInfo.StageMode == StageModeType.Finite)
        {
            //Change Color
            Animation animation =
                GenericHelper.FindChildWidgetByName<Animation>(gameObject, "Background");
            if (animation)
            {
               animation.Play("StageMissionbg");
            }
        }
   
        if (label1)
        {
            label1.text = string.Format("X {0}", missionNumber.ToString());
        }
    }
	// Update is called once per frame
	void Update () {
        // A distance task counts the whole metres run.
        if (IsDistanceContidion())
        {
            // Passes the gap rather than the mileage, so missionNumber ends equal to the whole
            // metres. Example: mileage 57.8 with missionNumber 50 adds 7, giving 57.
            MissionCount(missionCondition, (int)GameScore.Mileage - missionNumber);
        }
	}

    public void MissionCount(string condition, int number)
    {
        if (condition != missionCondition) return;

        missionNumber += number;

        // On first reaching the target, input is turned off, skills are hidden, OnMissionFinish
        // starts with 4f, the player is set to end, and the FinishCamera animation plays on the
        // main camera.
        if (missionNumber >= missionConfig.starThree && !isCompleteMission)
        {
            isCompleteMission = true;
            //LEVEL FINISH CAMERA
            //LEVEL WIN
            ShooterInput.Instance.AcceptInput = false;
            PlayerSkill.Share.HideSkill();
            StartCoroutine(GSPanelMain.instance.OnMissionFinish(4f));

            PlayerShoot.instance.PlayerSetEnd();
           
            Camera.main.animation.Play(finishName);

        }

        UpdateMission();
    }

    public bool IsDistanceContidion()
    {
        return missionCondition == "Distance";
    }
    public int GetMissionNumber()
    {
        return missionNumber;
    }

}
