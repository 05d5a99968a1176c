/*
 * Shows the activity screen: a horizontal strip of title buttons that snaps to its centre, and a
 * content panel filled with the activities of the centred type. Start groups the user's activity
 * records by type, then centres the first button. Every centring calls ContentInit, which
 * highlights the centred button, hides the old content, fills the panel for that type and moves
 * the page-indicator dot. Dragging the strip hides all highlights until the next centring shows
 * one again.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateActivity : SceneState
{
	GameObject content;//活动内容面板
	GameObject buttonReturn;//返回按钮
    GameObject gridTitle;//标题框容器
    GameObject gridItem;//活动容器
   	public List<GameObject> buttons= new List<GameObject>();//buttons集合，存放gridTitle的活动对象
    public List<GameObject> point = new List<GameObject>();//标志点集合
	GameObject curCenter;
    /// <summary>
    /// Keys run from 1 to the number of activity configs. Each list holds the records whose ID
    /// divided by 100 equals the key; for example, record 705 goes to type 7.
    /// </summary>
    public Dictionary<int, List<ActivityInfo>> activityInfoList = new Dictionary<int, List<ActivityInfo>>();//各类活动列表，以activitytypeId为key
	UIActivity activityScr;//活动面板脚本

    void Start()
    {
        GameObject AnchorScale = GenericHelper.FindChildByName(gameObject, "AnchorScale", true);
        GenericHelper.IpadScale(AnchorScale, false);
        UIStateManager.share.ShowCommon(true);
        activityInfoList.Clear();
        InitActivityInfoList();
        gridTitle = GenericHelper.FindChildByName(gameObject, "GridTitle", true);
        gridTitle.GetComponent<UIGrid>().Reposition();
        buttonReturn = GenericHelper.FindChildByName(gameObject, "ReturnButton", true);
        content = GenericHelper.FindChildByName(gameObject, "Content", true);
        //刷新title并定位到第一屏
        gridTitle.GetComponent<UICenterOnChild>().onCenter = delegate(GameObject go)
        {
            ContentInit(); 
        };
        // Centres the first button; the onCenter handler set just above is what fills the content.
        gridTitle.GetComponent<UICenterOnChild>().CenterOn(buttons[0].transform);
        UIScrollView scrollView = gridTitle.transform.parent.GetComponent<UIScrollView>();
        scrollView.onDragStarted = SetDragStarted;

        UIEventListener.Get(buttonReturn).onClick = delegate(GameObject go)
        {
            OnButtonReturn();
        };
        SetDragStarted();
    }
	
	/// <summary>
	/// 移动活动轴后的操作设置
	/// </summary>
	void SetDragStarted() 
	{
	    foreach (GameObject go in buttons)
	    {
	        GameObject fx= GenericHelper.FindChildByName(go, "fx_ui_edge", true);
	        fx.SetActive(false);
	    }
	}
	
	/// <summary>
	/// InitactivityInfo
	/// </summary>
	void InitActivityInfoList()
	{
	    int kKindNumber = GameDataMng.GameInfo.ActivityConfigs.Count;

	    for (int i = 1; i <= kKindNumber; i++)
	    {
	        List<ActivityInfo> signInfoList = new List<ActivityInfo>();
	        //从入库数据拿到活动列表的字段
	        foreach (KeyValuePair<int, ActivityInfo> info in GameDataMng.UserInfo.activityMissionList)
	        {
	            //根据种类分配新的容器
	            int infoType = info.Key/100;
	            if (infoType == i)
	            {
	                signInfoList.Add(info.Value);
	            }
	        }
	        //将各种类型的活动纳入活动列表中
	        activityInfoList.Add(i, signInfoList);
	    }
	    //将集合纳入到内存中
	    GameRuntimeData.signInfos.Clear();
	    // After this, GameRuntimeData.signInfos is the same list object as type 7's entry here,
	    // not a copy.
	    GameRuntimeData.signInfos = activityInfoList[7];
	}
	
	/// <summary>
	/// 在点击过的当前活动的ui添加特效
	/// </summary>
	void SetFx()
	{
	    GameObject fx = GenericHelper.FindChildByName(curCenter, "fx_ui_edge", true);
	    fx.SetActive(true);
	}
	
	/// <summary>
	/// 取得当前点中活动的序列号如果点到端点处回到点击处
	/// </summary>
	int GetCurButtonID()
	{

	    for (int i = 0; i < buttons.Count; i++)
	    {
	        if (curCenter.name == buttons[i].name)
	        {
	            // IDs are 1-based to match the activityInfoList keys. A return of 0 means no
	            // button has the centred object's name.
	            return i+1;
	        }
	        else
	        {
	            continue;
	        }
	    }
        return 0;
	}
	
	/// <summary>
	/// 刷新活动面板
	/// </summary>
	void ContentInit()
	{

	    
	    //判断是不是端点，如果是端点所有不刷新活动页面

	    if (curCenter == gridTitle.GetComponent<UICenterOnChild>().centeredObject)
	    {
	        // Re-centring on the same button only restores its highlight, which a drag had hidden.
	        SetFx();
	        return;
	    }



	    curCenter = gridTitle.GetComponent<UICenterOnChild>().centeredObject;//找到标题中点
        SetFx();

        int childCount = content.transform.childCount;
        for (int i = 0; i < childCount; i++)
	    {
	        content.transform.GetChild(i).gameObject.SetActive(false);
	    }

        // Example: centring the second button gives 2, which loads activityInfoList[2] and shows
        // point[1].
        int index = GetCurButtonID();//判断点击标题次序
        //判断活动的序列号刷新活动面板
        InitActivitycontent(index);
        for (int i = 0; i < point.Count; i++)
        {
            point[i].SetActive(false);
        }
        //根据当前活动面板的序列号设置位置指针的位置
        point[index-1].SetActive(true);
	}
	
	/// <summary>
	/// //根据ActivityInfo更新content，调用UIActivity的方法
	/// </summary>
	/// <param name="index">当前活动的ID</param>
	void InitActivitycontent(int index)
	{
	    activityScr = content.GetComponent<UIActivity>();
	    activityScr.Init(activityInfoList[index]);
	}
	
	void OnButtonReturn()
	{
        UIStateManager.share.ShowCommon(true);
        UIStateManager.share.ToStateHomePage();
	}

}
