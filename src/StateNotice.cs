/*
 * Notice screen that shows a live countdown to the next version and, on confirm, saves user data
 * and then moves on to attendance or the home page. Start records Notice as chooseModel, stopping
 * the current music and flagging a music change only when arriving from another state.
 */
using UnityEngine;

public class StateNotice : SceneState
{
    public GameObject buttonConfirm;
    private UILabel labelBrief;
    private UILabel labelTop;
    private UILabel labelContent;
    private NoticeConfig noticeInfo;
    private int curIdx = 0;
    private bool m_start = false;

    int recordTime;
    System.TimeSpan totalTime;
    int day;
    int dayTime;
    int hour;
    int hourTime;
    int minute;
    int second;

    UILabel nextVersionTime;

    private void OnEnable()
    {
      
    }

    private void Start()
    {
        this.gameObject.SetActive(true);
		UIStateManager.share.ShowCommon(false);
        Init();

        if (GameRuntimeData.chooseModel != (int)UIStateId.Notice)
        {
            if (UIStateManager.share.currentMusic != null)
            {
                UIStateManager.share.currentMusic.Stop();
            }
           
            UIStateManager.share.changeMusic = true;           
        }

        GameRuntimeData.chooseModel = (int)UIStateId.Notice;
    }

    private void Init()
    {
        // The guard keeps the confirm handler and label lookup from being set up twice.
        if (m_start)
        {
            return;
        }
        m_start = true;
        UIEventListener.Get(buttonConfirm).onClick = OnConfirm;

	    nextVersionTime = GenericHelper.FindChildWidgetByName<UILabel>(this.gameObject, "NextVersionTime", true);
    }

    public void OnConfirm(GameObject go)
    {
        bool canget = false;
        // The attendance screen follows only while today's sign-in reward has not been taken.
        if (!GameDataMng.UserInfo.activityRecordInfo.isRewardToday)
        {
            canget = true;
        }
        // The state change waits for the save callback, so the screen stays until saving reports
        // back.
        UserInfoUtil.Save(() =>
        {
            SetConfirmSituation(canget);
        });

    }
    private void SetConfirmSituation(bool flag)
    {
            if (flag)
            {
                UIStateManager.share.ToAttendance();
            }
            else
            {
                UIStateManager.share.ToStateHomePage();
            }
        // OnLeave runs after the next state has been requested.
        this.OnLeave();
    }

	void Update() {
		// Recomputed each frame; D2 pads each field to two digits, so 1 day 3 h 5 min 9 s shows as
		// 01 and 03:05:09.
		totalTime = Utility.GetTimeToNextVersion();
		nextVersionTime.text = string.Format("距离下个版本\n\n {0:D2}天！！{1:D2}:{2:D2}:{3:D2}", totalTime.Days, totalTime.Hours, totalTime.Minutes, totalTime.Seconds);
	}
}
