/*
 * Runs the account screen. It restores recent account names into an input and a dropdown, lets the
 * player type or roll a random nickname, and logs in. Init finds the UI nodes and binds click
 * handlers, and it must run before FieldForLastUser, which uses the input and dropdown that Init
 * finds. LoginGame rejects an empty or blank-first-character name and forbidden words, then loads
 * the user's data and either asks for a new nickname or continues to LoginGameSuccessed. That
 * method records the login, regenerates daily missions on a new day, sets
 * GameRuntimeData.chooseModel to the notice state when needed, and loads the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class StateAccount : SceneState
{
	/// <summary>
	/// Static handle set in Awake; each new instance overwrites it.
	/// </summary>
	public static StateAccount instance;


    GameObject PanelLogin;
    GameObject PanelNickName;//登陆界面最底下的背景
    GameObject backgroundTexture;//登陆界面居中的BUTTON

    UISprite iconSpr;

    UIInput accountInput;

    UIPopupList popupList;

    UIInput LInputAccount;
    UIInput LInputPassword;
    GameObject buttonRegister;//注册按钮
    GameObject buttonLogin;//登陆按钮

    GameObject loginObj;
    
    GameObject anchorbottom2;

    GameObject tencentPlatform;


    /// <summary>
    /// Rows read from documents/nicknames. Utility.GetRandomName draws from them for the dice
    /// button and for accounts that fail to load.
    /// </summary>
    public List<List<string>> nameList;//姓名列表

    /// <summary>
    /// Indexed by word length minus one: CheckForbiddenWords searches forbiddenWords[i] only for
    /// substrings of length i + 1.
    /// </summary>
    public List<List<string>> forbiddenWords;

    /// <summary>
    /// iconName and lastIconName both start null, so the first draw loop in LoginGame always runs
    /// at least once.
    /// </summary>
    private string iconName;
    private string lastIconName;

	void Awake()
	{
		instance = this;
	}

    static System.Action ku;

    // Use this for initialization
    void Start()
    {
        
        Init();
        FieldForLastUser();
        anchorbottom2.SetActive(false);
        // Reset to 0 on entering this screen. LoginGameSuccessed may set it to the notice state
        // before the main menu loads.
        GameRuntimeData.chooseModel = 0;
 
    }

    void FieldForLastUser()
    {
        accountInput.value = LoginHistory.Instance().GetInfo();

        List<string> accountList = LoginHistory.Instance().accounts;

        // Picking an entry in the dropdown copies it into the account input.
        EventDelegate.Add(popupList.onChange, delegate() { accountInput.value = popupList.value; });
        popupList.Clear();
        for (int i = 0; i < accountList.Count; i++)
        {
            if(!string.IsNullOrEmpty(accountList[i]))
            {
                // The check is on the list index, not on the number of items added. Only non-empty
                // entries among the first ten positions appear, so an empty entry at position 3
                // leaves nine.
                if (i >= 10)
                    break;

                popupList.AddItem(accountList[i]);
            }
        }
    }

    void Init()
    {
        nameList = GenericHelper.ReadCSV("documents/nicknames");
        forbiddenWords = GenericHelper.ReadText("documents/forbiddenWords");
        GameObject btnDice = GenericHelper.FindChildByName(gameObject, "btnDice", true);

        PanelNickName = GenericHelper.FindChildByName(gameObject, "Anchorbottom", true);
        backgroundTexture = GenericHelper.FindChildByName(gameObject, "BackgroundTexture", true);
        anchorbottom2 = GenericHelper.FindChildByName(gameObject, "Anchorbottom2", true);

        popupList = GenericHelper.FindChildByName(gameObject, "Popup List", true).GetComponent<UIPopupList>();

        GameObject btnEnter = GenericHelper.FindChildByName(PanelNickName, "btnEnter", true);
        GameObject InputAccount = GenericHelper.FindChildByName(PanelNickName, "InputAccount", true);
        GameObject icon = GenericHelper.FindChildByName(PanelNickName, "Icon", true);

        GameObject arrowBtn = GenericHelper.FindChildByName(gameObject, "arrow", true);

        // Started by name so it runs as a coroutine. After 0.3 seconds it sets the arrow button's
        // default colour to white.
        StartCoroutine("WaitForUIButton",arrowBtn);
        accountInput = InputAccount.GetComponent<UIInput>();
        iconSpr = icon.GetComponent<UISprite>();

        // The nickname panel's enter button logs in with whatever is in the account input, passing
        // no password.
        UIEventListener.Get(btnEnter).onClick = delegate(GameObject go)
        {
            LoginGame(accountInput.value);
        };

        UIEventListener.Get(arrowBtn).onClick = delegate(GameObject go)
        {
            popupList.Show();
        };

        UIEventListener.Get(backgroundTexture).onClick = delegate(GameObject go)
        {
            popupList.Close();
        };

        UIEventListener.Get(btnDice).onClick = delegate(GameObject go)
        {
            accountInput.value = Utility.GetRandomName(nameList);
        };

        //登陆上的账号输入框

        PanelLogin = GenericHelper.FindChildByName(gameObject, "PnlLogin", true);
        LInputAccount = GenericHelper.FindChildByName(PanelLogin, "LInputAccount", true).GetComponent<UIInput>();
        LInputPassword = GenericHelper.FindChildByName(PanelLogin, "LInputPassword", true).GetComponent<UIInput>();
        loginObj = GenericHelper.FindChildByName(PanelLogin, "LoginObj", true);

        EventDelegate.Add(LInputAccount.onChange, delegate() { OnContextChange(); });
        EventDelegate.Add(LInputPassword.onChange, delegate() { OnContextChange(); });

        buttonRegister = GenericHelper.FindChildByName(gameObject, "LBtnReg", true);
        buttonLogin = GenericHelper.FindChildByName(gameObject, "LBtnLogin", true);

        UIEventListener.Get(buttonRegister).onClick = delegate(GameObject go)
        {
            OnRegister();
        };

        UIEventListener.Get(buttonLogin).onClick = delegate(GameObject go)
        {
            OnLogin();
        };

        PanelNickName.SetActive(false);

        tencentPlatform = GenericHelper.FindChildByName(gameObject, "Tencent", true);
        
        // End state: the nickname panel and login panel are shown, and the login object and the
        // platform node are hidden.
        PanelNickName.SetActive(true);
        PanelLogin.SetActive(true);
        loginObj.SetActive(false);
        tencentPlatform.SetActive(false);
    }

    IEnumerator WaitForUIButton(GameObject go)
    {
        yield return new WaitForSeconds(0.3f);
        go.GetComponent<UIButton>().defaultColor=Color.white;
    }

    //登陆上的账号输入框的监听

    public void OnContextChange()
    {

    }

    public void OnLogin()
    {
        if (!CheckNameCondition(LInputAccount))
            return;
        LoginGame(LInputAccount.value, LInputPassword.value);
    }

    public void OnRegister()
    {
        if (!CheckNameCondition(LInputAccount))
            return;
    }

    public void OnLBtnQuickLogin()
    {
        Debug.Log("ButtonQuickLogin");
        PanelNickName.SetActive(false);
        //快速登陆按钮
        if (PlatformHelper.PlatType == RuntimePlatform.OSXEditor)
        {
            // In the macOS editor, the platform login is skipped and LoginGame runs with all
            // arguments empty.
            LoginGame();
        }
        else
        {
            PlatformFactory.getPlatformHelper().Login();
        }
    }

    public void LoginGame(string account = "", string password = "", string platstr = "")
    {
        if (!CheckNameCondition(accountInput))
            return;
        // Returns early when any substring matches. CheckForbiddenWords has already shown the
        // message box by then.
        if (CheckForbiddenWords(account))
            return;

        //设置随机图片
        if (!iconSpr.spriteName.Contains("girl"))
        {
            // Redraws until the name differs from the last one used, so two logins in a row never
            // get the same icon. The whole draw is skipped when the current sprite name contains
            // "girl".
            while (iconName == lastIconName)
                iconName = Utility.GetRandomIconName();

            lastIconName = iconName;

            iconSpr.spriteName = iconName;
        }

        // UserInfo.Load replaces the whole in-memory user record. An empty Account afterwards is
        // treated as no usable account.
        GameDataMng.UserInfo = UserInfo.Load(account);

        if (string.IsNullOrEmpty(GameDataMng.UserInfo.Account))         ///登入账户名
        {
            // The player is sent back to the nickname panel with a freshly rolled name.
            accountInput.value = Utility.GetRandomName(nameList);   ///如果登入账户出错 将信息重置

            PanelLogin.SetActive(false);
            PanelNickName.SetActive(true);
            tencentPlatform.SetActive(false);
        }
        else
        {
            LoginGameSuccessed(true);       ///进入游戏
        }
    }

    private bool CheckNameCondition(UIInput uiInputAccount)
    {
        char[] s = uiInputAccount.value.ToCharArray();

        // The left check short-circuits, so s[0] is read only for a non-empty value. A first
        // character that trims to nothing, such as a space, is rejected.
        if (string.IsNullOrEmpty(uiInputAccount.value) || string.IsNullOrEmpty(s[0].ToString().Trim()))
        {
            MessageBoxData data = new MessageBoxData();
            data.body = "账号或者首字母不能为空";
            data.Single = true;

            UIMessageBox.Create(data);
            return false;
        }

        return true;
    }

    private bool CheckForbiddenWords(string nickname)
    {
        // i is the substring length minus one and j is its start. For "abc", this checks a, b and
        // c against list 0, ab and bc against list 1, and abc against list 2, each lowercased
        // first.
        for (int i = 0; i < nickname.Length; i++)
        {
            for (int j = 0; j < nickname.Length - i; j++)
            {
                char[] temp = new char[i + 1];
                nickname.CopyTo(j, temp, 0, i + 1);

                string strTemp = new string(temp);
                strTemp = strTemp.ToLower();
                bool isForbidden = forbiddenWords[i].Contains(strTemp);

                if (isForbidden)
                {
                    UIMessageBox.Create(new MessageBoxData("含有禁用词！换个名字试试。", true));
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same icon draw as in LoginGame, but without the "girl" check.
    /// </summary>
    private void SetRandomIcon()
    {
        while (iconName == lastIconName)
            iconName = Utility.GetRandomIconName();

        lastIconName = iconName;

        iconSpr.spriteName = iconName;
    }

    private void LoginGameSuccessed(bool isWeb = false)
    {
        LoginHistory.Instance().SetInfo(GameDataMng.UserInfo.Account);
        //判断时间，当今日日期大于上一次登陆日期时变更guide状态。
        if ((GameDataMng.UserInfo.LastLoginTime != 0) && (ServerTime.CurrentSecond > GameDataMng.UserInfo.LastLoginTime))
        {
            // Any earlier recorded login marks the guide finished and saves at once. A
            // LastLoginTime of 0 leaves the flag untouched.
            GameDataMng.UserInfo.finishGuide = true;
            UserInfoUtil.Save();
        }
        string deviceId = TalkingDataHelper.GetDeviceId();
        // The analytics account is keyed by device ID, then labelled with the game account, level
        // and registered type. A null result skips the labels.
        var tdAccount = TalkingDataHelper.SetAccount(deviceId);
        if (tdAccount != null)
        {
            tdAccount.SetAccountName(GameDataMng.UserInfo.Account);
            tdAccount.SetLevel(GameDataMng.UserInfo.Level);
            tdAccount.SetAccountType(AccountType.REGISTERED);
        }
        //判断是否是新的一天
        bool isNewDay = ServerTime.CurrentSecond > ServerTime.TodayEndTime(GameDataMng.UserInfo.LastLoginTime);
        //获取所有任务
        GameRuntimeData.SetAllMission();
        //如果是新的一天
        if (isNewDay)
        {
            // isNewDay is true when the current server second is past the end of the day holding
            // the last login. LastLoginTime is advanced only on this branch, so it keeps the first
            // login of each day.
            SetDailyMission();
            GameDataMng.UserInfo.activityRecordInfo.ResetRecord();
            // On a new day the notice state is chosen unconditionally. The scene change waits for
            // the save, so the new missions and login time are stored first.
            GameRuntimeData.chooseModel = (int)UIStateId.Notice;
            GameDataMng.UserInfo.LastLoginTime = ServerTime.CurrentSecond;

            UserInfoUtil.Save(delegate()
            {
                SceneManager.Share.GotoNextScene("MainMenu");     ///载入主面板界面
            });
        }
        //如果不是新的一天，则不需要重新生成任务
        else
        {
            // Today's sign-in not yet taken: the notice leads to it again.
            if (!GameDataMng.UserInfo.activityRecordInfo.isRewardToday)
            {
                GameRuntimeData.chooseModel = (int)UIStateId.Notice;
            }
            SceneManager.Share.GotoNextScene("MainMenu");     ///载入主面板界面
        }
    }
    

    ///每次启动游戏时按照设置生成当天需要完成的目标，数量为dailyMissionNumber个
    /// <summary>
    /// 设置每日任务
    /// </summary>
    private void SetDailyMission()
    {
        GameDataMng.UserInfo.missionList.Clear();  ///生成任务目标前先清空
        int totalMissionNumber = GameRuntimeData.allMissions.Count;
        int index = 0;
        //取得全部任务
        while (index < GameRuntimeData.dailyMissionNumber && index < totalMissionNumber)
        {
            // Mission ids are drawn from those allMissions holds, which may have gaps; the loop
            // stops when every mission is taken.
            int missionId = GameRuntimeData.allMissions.Keys.ElementAt(UnityEngine.Random.Range(0, totalMissionNumber));//从总任务数中随机取得数字

            // Ends with min(dailyMissionNumber, total) distinct IDs; for example, 5 daily missions
            // drawn from 3 missions yields 3. Repeat draws are discarded and drawn again.
            if (!GameDataMng.UserInfo.missionList.ContainsKey(missionId))//保证ID不会重复
            {
                GameDataMng.UserInfo.missionList.Add(missionId, 0);//将数字存入容器中
                index ++;

            }
            else
            {
                continue;
            }
        }

        // Progress tracking is cleared after the new list is drawn, so no old completions carry
        // over.
        GameDataMng.UserInfo.checkMissionList.Clear();//随机出之后清空checkMissionList（当前每日目标完成列表）数组
    }
}
