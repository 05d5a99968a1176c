/*
 * Lists the infinite-mode maps and leads to the prepare screen. Awake publishes the instance in
 * share, so SelectMapId can be reached from elsewhere. Start shows the common UI, seeds
 * SelectMapId from the saved selection, and clones one StageMap item per infinite mission config.
 */
using System.Collections.Generic;
using UnityEngine;

#region 演示界面展示
[AddComponentMenu("UI/State Station")]
public class StateStation : SceneState
{
    public static StateStation share;

    private GameObject grid;
    private GameObject mapPrefab;
    private GameObject btnStartGame;
    private GameObject btnBack;
    private int selectMapId;

    public int SelectMapId
    {
        set { selectMapId = value; }
        get { return selectMapId; }
    }

    void Awake()
    {
        // Set in Awake so the instance is reachable before any Start runs.
        share = this;
    }

    void Start()
    {
        gameObject.SetActive(true);

        UIStateManager.share.ShowCommon(true);
        UIStateManager.share.SetMusicAndVoice();

        Init();
    }

    private void Init()
    {
        // Starts from the selection saved in user info.
        SelectMapId = GameDataMng.UserInfo.StageIdSelected;

        mapPrefab = gameObject.FindChildByName("ItemTemplate");
        grid = gameObject.FindChildByName("Grid");
        btnStartGame = gameObject.FindChildByName("BtnStartGame");
        btnBack = gameObject.FindChildByName("BtnBack");

        ShowMap();

        #region 事件注册
        // 开始游戏按钮事件
        UIEventListener.Get(btnStartGame).onClick = StartGame;

        // The back button gets a handler only once the guide is finished; before that, clicking it
        // does nothing here.
        if (GameDataMng.UserInfo.finishGuide)
        {
            UIEventListener.Get(btnBack).onClick = BackHomepageButton;
        }
        #endregion
    }

    /// <summary>
    /// 生成每个关卡的item
    /// </summary>
    private void ShowMap()
    {
        // Each config entry becomes a clone of ItemTemplate under Grid, initialised by its
        // StageMap component.
        foreach (KeyValuePair<int, StageMissionConfig> pair in GameDataMng.GameInfo.StageInfiniteMissionConfigs)
        {
            // 生成实例游戏
            GameObject target = NGUITools.AddChild(grid, mapPrefab);
            StageMap info = target.GetComponent<StageMap>();
            info.init(pair.Value);

            target.SetActive(true);
        }
    }

    //返回
    private void BackButton(GameObject go)
    {
        UIStateManager.share.ShowCommon(true);
        UIStateManager.share.ToStateChooseMode();
    }

    private void BackHomepageButton(GameObject go)
    {
        UIStateManager.share.ShowCommon(true);
        UIStateManager.share.ToStateHomePage();
    }

    private void StartGame(GameObject go)
    {
        //触发进入游戏事件
        UIStateManager.share.ShowCommon(true);
        // Shows the common UI, then switches to the prepare state.
        UIStateManager.share.ToStatePrepare();
    }
}
#endregion
