/*
 * Shows one randomly chosen mission each time this panel is enabled. The choice is registered with
 * the battle info, its name and progress are displayed, and intro animations play. Progress
 * updates go through SetMissionNumber, which updates the counter until the target is reached. It
 * then starts the ShowText coroutine, which plays the finish sequence, hides the panel and clears
 * the mission. The close button also hides the panel and clears the mission.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GSPanelMission : MonoBehaviour
{
    public static GSPanelMission instance;

    /// <summary>
    /// Mission type passed to GameRuntimeData.GetMission.
    /// </summary>
    private const int MISSIONTYPE = 1;

    public GameObject m_missionFinish;

    public  TweenAlpha  m_missionFinishTween;


    private int randId;

    List<MissionConfig> missionConfig = new List<MissionConfig>();

    /// <summary>
    /// Set when the panel is enabled and cleared on completion, so the finish sequence starts only
    /// once per showing.
    /// </summary>
    private bool unFinish = true;

    void Awake()
    {
        GSPanelMission.instance = this;
    }


    private void OnEnable()
    {
        unFinish = true;
        Init();

        animation.Play("missionGet");
        // CompleteOthers queues the mail animation to start after missionGet ends.
        animation.PlayQueued("missionMailGet", QueueMode.CompleteOthers);
    }

    void Disable()
    {
        // Clears the battle mission and the static reference.
        GameDataMng.BattleInfo.ClearMission();
        instance = null;
    }
    //----任务进度显示----------
    public void SetMissionNumber(MissionInfo info)
    {
        if(info == null)
        {
            return;
        }
        if(unFinish)
        {
            if (info.Completion < info.GetTarget())
            {
                GenericHelper.FindChildByName(gameObject, "MissionNumber").GetComponent<UILabel>().text = string.Format("{0}/{1}",info.Completion,info.GetTarget());
            }
            else
            {
                // The finish coroutine replaces any running ones, so only one finish sequence
                // plays.
                unFinish = false;
                StopAllCoroutines();
                StartCoroutine(ShowText(info));
            }
        }
        
    }


    public int GetMissionId()
    {
        // Indexes the mission list loaded by the last Init.
        return missionConfig[randId].id;
    }
    //----任务类型控制---------
    private void Init()
    {
        GameObject panelMission = GenericHelper.FindChildByName(transform.gameObject, "Mission");

        missionConfig = GameRuntimeData.GetMission(MISSIONTYPE);

        panelMission.SetActive(true);
        m_missionFinish.SetActive(false);

        int iMapId = MapLoop.instance.MapId;
        Debug.Log("iMapId="+iMapId);
        // Maps in the first two thirds, by integer math (mapNumber 9 gives ids up to 6), choose
        // among the first three missions; later maps among all.
        if (iMapId <= 2 * MapLoop.instance.mapNumber / 3)
        {
            randId = UnityEngine.Random.Range(0, 3);
        }
        else
        {
            randId = UnityEngine.Random.Range(0, missionConfig.Count);
        }
        // The mission must be added before the next line reads CurrentMission for the counter and
        // name.
        GameDataMng.BattleInfo.AddMission(missionConfig[randId].id);
        SetMissionNumber(GameDataMng.BattleInfo.CurrentMission);
        GenericHelper.FindChildByName(panelMission, "MissionName").GetComponent<UILabel>().text = GameDataMng.BattleInfo.CurrentMission.GetDesc();
        
        GameObject closeBtn = GenericHelper.FindChildByName(panelMission, "ButtonClose");
        UIEventListener.Get(closeBtn).onClick = OnButtonClose;
    }

    private void OnButtonClose(GameObject go)
    {
        gameObject.SetActive(false);
        GameDataMng.BattleInfo.ClearMission();
    }

    /// <summary>
    /// Runs about 4 seconds: the final count shows and fades over 1 second, the finish view plays
    /// for 2, the finish label tween starts, and after another second the finish view's transform
    /// is reset before the panel hides and the mission is cleared.
    /// </summary>
    IEnumerator ShowText(MissionInfo info)
    {
        GenericHelper.FindChildByName(gameObject, "MissionNumber").GetComponent<UILabel>().text = string.Format("{0}/{1}",info.Completion,info.GetTarget());
        animation.PlayQueued("missionFade", QueueMode.PlayNow);
        yield return new WaitForSeconds(1f);

        GameObject _mission = GenericHelper.FindChildByName(transform.gameObject, "Mission");
        _mission.transform.localScale = Vector3.one;
        _mission.SetActive(false);

        GameObject _missionFinish = GenericHelper.FindChildByName(transform.gameObject, "MissionFinish");
        _missionFinish.SetActive(true);

        Vector3 _missionFinishVector = _missionFinish.transform.position;

        GenericHelper.FindChildByName(transform.gameObject, "LabelMissionFinish").SetActive(false);

        animation.PlayQueued("missionFinish", QueueMode.CompleteOthers);

        yield return new WaitForSeconds(2f);

        m_missionFinish.SetActive(true);
        m_missionFinishTween.enabled = true;

        m_missionFinishTween.SetOnFinished(new EventDelegate.Callback(this.OnMisSionFinish));

        animation.PlayQueued("missionFinishFade", QueueMode.CompleteOthers);

        yield return new WaitForSeconds(1f);
        _missionFinish.SetActive(false);

        GenericHelper.FindChildByName(transform.gameObject, "MissionFinish").SetActive(false);
        _missionFinish.transform.position = _missionFinishVector;
        _missionFinish.transform.rotation = Quaternion.identity;
        _missionFinish.transform.localScale = Vector3.one;

        transform.gameObject.SetActive(false);
        GameDataMng.BattleInfo.ClearMission();
    }

    public void OnMisSionFinish()
    {
        // Hides the finish label, then rewinds and replays its tween with a 1 second duration.
        m_missionFinish.SetActive(false);
        m_missionFinishTween.enabled = false;

        m_missionFinishTween.duration = 1f;
        m_missionFinishTween.ResetToBeginning();
        m_missionFinishTween.PlayForward();
    }

}
