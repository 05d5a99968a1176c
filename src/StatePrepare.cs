/*
 * Pre-battle screen that lists every item in a grid; its start button uses a pending free-energy
 * skill or one energy, saves, and then loads the infinite-mode level. Share is set in Awake to the
 * latest instance. Return and start clicks are wired only once the guide is finished; otherwise
 * start can be wired through SetButtonStart, and the hand-grenade item is given the start button
 * reference.
 */
using UnityEngine;
using System.Collections.Generic;


public class StatePrepare : SceneState
{
    public static StatePrepare Share;

    public List<UIItemItem> listItems = new List<UIItemItem>();
    bool m_start = false;
    public Animation animationEnter;
    GameObject buttonStart;
    private void Awake()
    {
        Share = this;
    }
    void Start()
    {
        this.gameObject.SetActive(true);

        GameObject parent = GenericHelper.FindChildByName(this.gameObject,"AnchorScale",true);
        GenericHelper.IpadScale(parent);

        UIStateManager.share.ShowCommon(true);
        Init();
    }

    void Init()
    {
        // A repeat Init only refreshes the items already built, so the grid is not cloned again.
        if (m_start)
        {
            foreach (var item in listItems)
            {
                item.Refresh();
            }
            return;
        }
        m_start = true;
        GameObject buttonReturn = GenericHelper.FindChildByName(this.gameObject, "ButtonReturn", true);
        buttonStart = GenericHelper.FindChildByName(this.gameObject, "ButtonStart", true);
        animationEnter = buttonStart.GetComponent<Animation>();

        // Before the guide is finished neither button gets a click handler here.
        if (GameDataMng.UserInfo.finishGuide)
        {
            UIEventListener.Get(buttonReturn).onClick = OnReturnMain;
            UIEventListener.Get(buttonStart).onClick = OnStartFight;
        }
        InitItemList();
    }

    public void SetButtonStart(GameObject go)
    {
        UIEventListener.Get(go).onClick = OnStartFight;
    }

    void InitItemList()
    {
        GameObject grid = GenericHelper.FindChildByName(this.gameObject, "Grid", true);
        GameObject template_item = GenericHelper.FindChildByName(grid, "Template_Item", true);
        foreach (var obj in GameRuntimeData.GetAllItems())
        {
            GameObject item = NGUITools.AddChild(grid, template_item);
            item.SetActive(true);
            UIItemItem skillitem = item.AddComponent<UIItemItem>();
            skillitem.mRoot = GenericHelper.FindChildByName(this.gameObject, "Test", true);
            if (obj.id == SkillDB.SkillEnum.Skill_HandGrenade)
            {
                skillitem.buttonStart = buttonStart;
            }
            skillitem.Init(obj);
        }
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    public void OnReturnMain(GameObject go)
    {
        UIStateManager.share.ToStateMainMenu();
    }

    public void OnStartFight(GameObject go)
    {
        // The start collider is disabled at once so repeated taps cannot spend energy twice; the
        // no-energy path enables it again.
        Collider collider = buttonStart.GetComponent<BoxCollider>();
        collider.enabled = false;
        StartCoroutine(StartFight());
        if (animationEnter != null)
        {
            animationEnter.Play();
        }
    }

    private System.Collections.IEnumerator StartFight()
    {
        // Energy is checked only after a half-second wait, while the enter animation started in
        // OnStartFight plays.
        yield return new WaitForSeconds(0.5f);
        // A pending free-energy skill is consumed first and takes priority, so no energy is spent
        // on that run.
        if (GameDataMng.UserInfo.randomSkillID == SkillDB.SkillEnum.Skill_EnergyFree)
        {
            GameDataMng.UserInfo.randomSkillID = SkillDB.SkillEnum.Skill_Invalid;
			TalkingDataHelper.OnUseItem("随机效果之免费体力", 1);
            UserInfoUtil.Save(() =>
            {
                IntoGame();
            });
        }
        else if (EnergyHelper.Energy > 0)
        {
            UserInfoUtil.UseEnergy();
            UserInfoUtil.Save(() =>
            {
                IntoGame();
            });
        }
        else
        {
            MessageBoxData messageBoxData = new MessageBoxData { body = "体力不足", Single = true };
            UIMessageBox.Create(mUIRoot, messageBoxData, (int n) => { });
            buttonStart.GetComponent<BoxCollider>().enabled = true;
        }
    }

    void SetGameStartedTalkingData()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("StartGameTimes", "GameTimes");
        int currentcostume = GameDataMng.UserInfo.currentSelectCostume;
        // The role index comes from the costume id's thousands: costume 2005 gives 2005 / 1000 - 1
        // = 1, the second role.
        int roleid = currentcostume / 1000 - 1;
		string currentRole = GameDataMng.UserInfo.userRoles[roleid].GetName ();
        dic.Add("roleInGame", currentRole);
        string costumeName = GameDataMng.GameInfo.CostumeConfigs[currentcostume].name;
        dic.Add("costumeInGame", costumeName);

        TalkingDataHelper.OnEvent("GameStarted", dic);
    }

    void IntoGame()
    {
        GameRuntimeData.SetDailyMission("Infinite", 1);
        GameDataMng.UserInfo.StageMode = StageModeType.Infinite;
        RandomStage();
    }

    void RandomStage()
    {
        SetGameStartedTalkingData();
        // Stage selection 1 is always passed, so the random stage is drawn for that selection
        // before the level loads.
        int selectStage = 1;
        GameRuntimeData.currentRandomStage = GameDataMng.GameInfo.GetRandomStage(selectStage);
        SceneManager.Share.GotoNextSceneViaPreLoading("ShootLevel_2_1");
    }

    public void SetGuideInit()
    {
        // The start button is passed both as the anchor and as the only transform in the array for
        // the first-battle start-fight guide step.
        PlayerGuideMain.share.InitData(buttonStart.transform, new Transform[] { buttonStart.transform }, GuideManager.GuideType.FirstBattleStartFight);
    }
}
