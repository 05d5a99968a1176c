/*
 * Drives the home-page UI: on Start it finds its child widgets by name, binds the button handlers,
 * spawns the selected role's model and fills the role, mission, milestone and shop badges from
 * GameDataMng.UserInfo. The chosen role index lives in SelectRole, whose setter mirrors it into
 * GameRuntimeData.currentSelectPeople. The left and right arrows step that index with wraparound,
 * slide the old model out, load the new one through InitCharacterModel and refresh the stats
 * through SetRoleInfo. Each new model's slide-in ends by calling SetButtons, which shows the lock,
 * buy or unlock-condition controls for that role. Purchases run through OnBuyRole and
 * BuyRoleInAllSituation, and OnDisable writes the runtime costume back to the saved one when they
 * differ.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

/// <summary>
/// Handle UI when the game in HomePage
/// </summary>
public class StateHomePage : SceneState
{
    private const int SHOW_NUM = 20;
    /// <summary>
    /// Divisor that splits an activity key into its type in ResetUserInfo, e.g. key 305 / 100 gives
    /// type 3.
    /// </summary>
    private const int SORT_VOLUME = 100; 
    
    public GameObject m_panelCommon;
    private GameObject m_playerIcon;
    public GameObject m_enterMission;
    public GameObject m_enterShop;
    private GameObject m_shopIcon;
    public GameObject m_enterHappyTime;
    public GameObject m_enterSettings;
    public GameObject m_enterRank;
    private GameObject m_rankLabel;
    private GameObject m_buttonActivity;
    private GameObject m_enterSkate;
    public GameObject m_buttonRoleInfor;
    private GameObject spriteCap;
    public GameObject m_enterFinite;
    public GameObject m_enterInfinite;
    public GameObject m_enterDecoration;
    private GameObject m_locked;
    private GameObject pivotOfRole;
    private GameObject buttonBuyRole;
    private GameObject effectBuyRole;
    private GameObject buttonToStageFinite;
    private GameObject inforName;
    private GameObject inforLV;
    private GameObject inforRole;
    private int roleAmount;
    private Animation animationEnter;
    public GameObject m_buttonTreasure;
    private GameObject mainMenu;
    /// <summary>
    /// Zero-based index into UserInfo.userRoles; the arrow handlers keep it in 0..roleAmount-1.
    /// </summary>
    private int selectRole;
    /// <summary>
    /// Writing through this property also updates GameRuntimeData.currentSelectPeople, so other
    /// pages read the same role without a separate sync step.
    /// </summary>
    public int SelectRole
    {
        set
        {
            selectRole = value;
            GameRuntimeData.currentSelectPeople = selectRole;
        }
        get
        {
            return selectRole;
        }
    }
    /// <summary>
    /// True from Init until the first role change; while true, InitCharacterModel slides the model
    /// in from the left instead of following judgeDirection.
    /// </summary>
    private bool firstChange;

    /// <summary>
    /// Direction of the last role change: 0 after the left arrow, 1 after the right arrow; read by
    /// InitCharacterModel to pick the side the new model enters from.
    /// </summary>
    private int judgeDirection = 0;

    /// <summary>
    /// Set by OnEnable; Start only looks up widgets and builds the page when this is true, and
    /// Unity runs OnEnable before Start.
    /// </summary>
    private bool judgeInit = false;

    private GameObject uiCharacter;

    /// <summary>
    /// Character items registered by InitCharacter; Refresh toggles them and Reset clears them.
    /// </summary>
    private List<UICharacterItem> characters = new List<UICharacterItem>();
    

    /// <summary>
    /// Runs every time the page object becomes active, before Start on the first activation, so the
    /// main menu and common panel are shown again after returning from another page.
    /// </summary>
    void OnEnable()
    {
        mainMenu = GenericHelper.FindChildByName(gameObject, "MainMenu", true);
 
        UIStateManager.share.ShowCommon(true);
       
        mainMenu.SetActive(true);

        judgeInit = true;

        if (GameRuntimeData.isGuide)
        {
            UIStateManager.share.ShowCommon(true);
        }
    }

   
    private void ToInfinitePreparePanel()
    {
        UIStateManager.share.ToStatePrepare();
    }

    private void ToStateChallenge(GameObject go)
    {
        UIStateManager.share.ToStateChallenge();
    }

    /// <summary>
    /// Runs once per component lifetime, so widget lookups, handler binding and the first model
    /// spawn happen only on the first activation; later visits go through OnEnable only.
    /// </summary>
    void Start()
    {
        // Every child whose name contains "AnchorScale" is rescaled by the helper before any
        // layout is read.
        GameObject[] gos = GenericHelper.FindChildrenByPartName(gameObject, "AnchorScale", true);
        foreach (GameObject go in gos)
        {
            GenericHelper.IpadScale(go);
        }

        if (MainMenuManager.isLoading)
        {
            MainMenuManager.isLoading = false;
        }

        gameObject.SetActive(true);

        // Role count used as the wrap bound by the arrow handlers; it is taken once here, so a
        // role count change later in the session is not reflected until Start runs again.
        roleAmount = GameDataMng.UserInfo.userRoles.Count;
        GameRuntimeData.currentCostume = GameDataMng.UserInfo.currentSelectCostume;
       

        // The lookups below are by exact child name; a renamed object in the scene makes the
        // matching field null and fails on first use.
        if (judgeInit)
        {
            m_playerIcon = GenericHelper.FindChildByName(gameObject, "PlayerIcon", true);

            pivotOfRole = GenericHelper.FindChildByName(gameObject, "PivotOfRole", true);
            m_locked = GenericHelper.FindChildByName(gameObject, "locked", true);
            buttonLeft = GenericHelper.FindChildByName(gameObject, "ButtonLeft", true);
            buttonRight = GenericHelper.FindChildByName(gameObject, "ButtonRight", true);
            buttonBuyRole = GenericHelper.FindChildByName(gameObject, "ButtonBuyRole", true);
            effectBuyRole = GenericHelper.FindChildByName(gameObject, "fx_ui_unlock_y", true);
            buttonToStageFinite = GenericHelper.FindChildByName(gameObject, "Button - ToStageFinite", true);
            // Searched under the role-info button rather than the whole page, so a same-named
            // object elsewhere is not picked up.
            spriteCap = GenericHelper.FindChildByName(m_buttonRoleInfor, "SpriteCap", true);

            inforName = GenericHelper.FindChildByName(gameObject, "InforName", true);
            inforLV = GenericHelper.FindChildByName(gameObject, "InforLV", true);
            inforRole = GenericHelper.FindChildByName(gameObject, "InforRole", true);
            m_shopIcon = GenericHelper.FindChildByName(m_enterShop, "Icon", true);
            m_rankLabel = GenericHelper.FindChildByName(m_enterRank, "RankLabel", true);

            m_enterDecoration = GenericHelper.FindChildByName(gameObject, "ButtonDecoration", true);

            m_buttonActivity = GenericHelper.FindChildByName(gameObject, "ButtonActivity", true);
            m_enterSkate = GenericHelper.FindChildByName(gameObject, "Button - Skate", true);
            GameObject powerRole2 = GenericHelper.FindChildByName(gameObject, "Prop2", true);
            GameObject powerRole3 = GenericHelper.FindChildByName(gameObject, "Prop3", true);
            GameObject powerRole4 = GenericHelper.FindChildByName(gameObject, "Prop4", true);
            labelOld2 = GenericHelper.FindChildWidgetByName<UILabel>(powerRole2, "LabelOld");
            labelOld3 = GenericHelper.FindChildWidgetByName<UILabel>(powerRole3, "LabelOld");
            labelOld4 = GenericHelper.FindChildWidgetByName<UILabel>(powerRole4, "LabelOld");

            // The role name and level labels are searched under "Item" and its "CharacterName"
            // child to keep the lookup scoped to the stage image.
            GameObject stageImage= GenericHelper.FindChildByName(gameObject, "Item", true);
            characterName = GenericHelper.FindChildByName(stageImage, "CharacterName", true);
            roleName = GenericHelper.FindChildWidgetByName<UILabel>(stageImage, "roleName");
            labelMaxLevel = GenericHelper.FindChildWidgetByName<UILabel>(characterName, "LabelMaxLevel");
            labelCurrentLevel = GenericHelper.FindChildWidgetByName<UILabel>(characterName, "LabelCurrentLevel");

            animationEnter = m_enterFinite.GetComponent<Animation>();
            // The activity and skate entries start hidden; their click handlers are still bound in
            // InitButtonEvent.
            m_buttonActivity.SetActive(false);
            m_enterSkate.SetActive(false);
            //init
            Refresh();
            Init();
            SetEnterShopIcon();
            SetRoleIcon();
            ShowMissionFinishNumber();
            ShowMilestoneFinishNumber();
            // SetRoleInfo needs the SelectRole value chosen inside Init, so it must come after
            // Init.
            SetRoleInfo(SelectRole);
            UIStateManager.share.SetMusicAndVoice();

            PlayerGuideMain.share.InitData(m_enterFinite.transform, new Transform[]{ m_enterFinite.transform}, GuideManager.GuideType.FirstBattlePrepareFight);
            PlayerGuideMain.share.InitData(m_enterInfinite.transform, new Transform[] { m_enterInfinite.transform }, GuideManager.GuideType.SecondBattlePrepareFight);
        }
       
    }

   

    /// <summary>
    /// Builds the page state once; m_start guards against repeats until Reset clears it. It picks
    /// the starting role, removes leftover models, binds buttons, spawns the model and sets the
    /// badges.
    /// </summary>
    private void Init()
    {
        // A second call without Reset returns here, so handlers and the model are not created
        // twice.
        if (m_start)
        {
            return;
        }
        // Lock and buy controls start hidden; SetButtons shows the right ones when the model's
        // slide-in finishes.
        buttonBuyRole.SetActive(false);
        m_locked.SetActive(false);

        m_start = true;
        firstChange = true;

        iconName = GameDataMng.UserInfo.IconName;
        m_rankLabel.GetComponent<UILabel>().text = GameDataMng.UserInfo.Account;
        m_playerIcon.GetComponent<UISprite>().spriteName = iconName;


        // Coming back from a mission selects the role that mission used; the flag is cleared so
        // the next visit falls back to the saved costume.
        if (GameRuntimeData.isEnterFromMission)
        {
            SelectRole = GameRuntimeData.selectFromMissionId;
            GameRuntimeData.isEnterFromMission = false;
        }
        else
        {
            // Costume ids carry the role in their thousands digit: saved costume 2001 gives 2001 /
            // 1000 - 1 = 1, the second role.
            SelectRole = GameDataMng.UserInfo.currentSelectCostume/1000 - 1;
        }
        GameRuntimeData.currentSelectPeople = SelectRole;

        // Removes any model left under the pivot from an earlier build, matched by "Character" in
        // its name, before InitCharacterModel adds a fresh one.
        foreach (Transform child in pivotOfRole.transform)
        {
            if (child.name.Contains("Character"))
            {
                Destroy(child.gameObject);
            }
        }

        InitButtonEvent();
        InitCharacterModel();
        SetButtonMessage();
        // The happy-time button is hidden once more than 604800 seconds, seven days, have passed
        // since registerTime; before that it stays as placed in the scene.
        if(m_enterHappyTime)
        {
            int nowTime = ServerTime.CurrentSecond;
            long happyTimeEnd = GameDataMng.UserInfo.registerTime + 604800;
            if (nowTime > happyTimeEnd)
            {
                m_enterHappyTime.SetActive(false);
            }
        }
         
    }

    /// <summary>
    /// Turns on the red "Message" badges: treasure when treasureInGame is positive, rank when
    /// isChangeScore is set and some rank entry has Rank of 0 or more, decoration when a decoration
    /// was composed.
    /// </summary>
    private void SetButtonMessage()
    {
        if (GameDataMng.UserInfo.treasureInGame > 0)
        {
            GameObject go = GenericHelper.FindChildByName(m_buttonTreasure, "Message", true);
            go.SetActive(true);
        }

        int count = GameDataMng.UserInfo.rankInfos.Count;
        // An empty rankInfos list skips the loop and leaves the rank badge off; the break stops at
        // the first qualifying entry since one is enough.
        for(int i = 0; i < count; i++)
        {
            if(GameDataMng.UserInfo.isChangeScore && GameDataMng.UserInfo.rankInfos[i].Rank >= 0)
            {
                GameObject go = GenericHelper.FindChildByName(m_enterRank, "Message", true);
                go.SetActive(true);
                break;
            }
        }

        if(GameDataMng.UserInfo.hasDecorationComposed)
        {
            GameObject go = GenericHelper.FindChildByName(m_enterDecoration, "Message", true);
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Finds the role with the given key in userRoles, reuses or adds the UICharacterItem on the
    /// pivot, initialises it with that role and records it in characters.
    /// </summary>
    private void InitCharacter(int selectRole)
    {
        foreach (KeyValuePair<int, RoleInfo> p in GameDataMng.UserInfo.userRoles)
        {
            if (p.Key == selectRole)
            {
                RoleInfo role = p.Value;

                UICharacterItem item;

                    if (!pivotOfRole.GetComponent<UICharacterItem>())
                    {
                        item = pivotOfRole.AddComponent<UICharacterItem>();
                    }
                    else
                    {
                        item = pivotOfRole.GetComponent<UICharacterItem>();
                    }

                item.Init(role);
                characters.Add(item);
            }
        }
    }

    /// <summary>
    /// Shows only the item whose list position equals UserInfo.RoleSelected and hides every other
    /// registered item.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < characters.Count; i++)
        {
            characters[i].Show(i == GameDataMng.UserInfo.RoleSelected);
        }
    }

    /// <summary>
    /// Binds every home-page button. Some bindings use = and replace any earlier handler, others
    /// use += and add to it, so the operator decides whether a second bind stacks.
    /// </summary>
    private void InitButtonEvent()
    {
        //Add button OnClick event
        UIEventListener.Get(m_enterInfinite).onClick = ((GameObject go) => { ToInfinitePreparePanel(); });
        // The enter button gets ToStateChallenge here; OnEnterStage is added to it further down.
        UIEventListener.Get(m_enterFinite).onClick = ToStateChallenge;
        UIEventListener.Get(buttonLeft).onClick = OnChangeRoleLeft;
        UIEventListener.Get(buttonRight).onClick = OnChangeRoleRight;
        UIEventListener.Get(buttonBuyRole).onClick += OnBuyRole;

        
        GameObject buttonAwesome = GenericHelper.FindChildByName(gameObject, "ButtonAwesome", true);

        // The awesome button is shown and bound only while it has not been bought; a missing
        // object is tolerated in both branches.
        if(GameDataMng.UserInfo.BoughtAwesome)
        {
            if(buttonAwesome)
            {
                buttonAwesome.SetActive(false);
            }
        }
        else
        {
            if(buttonAwesome)
            {
                buttonAwesome.SetActive(true);
                UIEventListener.Get(buttonAwesome).onClick = ((GameObject go) => { UIStateManager.share.ToStateAwesome(); });
            }
        }

        UIEventListener.Get(m_enterMission).onClick = OnEnterMission;
        UIEventListener.Get(m_enterShop).onClick = OnEnterShop;
        
        UIEventListener.Get(m_enterSettings).onClick += OnEnterSettings;
        UIEventListener.Get(m_enterRank).onClick += OnEnterRank;
        UIEventListener.Get(m_buttonRoleInfor).onClick += OnLevelRole;
        UIEventListener.Get(m_buttonTreasure).onClick = OnEnterTreasure;
        UIEventListener.Get(m_enterHappyTime).onClick = OnEnterHappyTime;
        UIEventListener.Get(m_buttonActivity).onClick = OnEnterActivity;
        UIEventListener.Get(m_enterSkate).onClick = OnEnterSkate;
        UIEventListener.Get(GenericHelper.FindChildByName(gameObject, "Button - Milestone", true)).onClick = (GameObject go) => { UIStateManager.share.ToStateMilestone(); };

        // Appended with +=, so a click runs the ToStateChallenge handler set above and then
        // OnEnterStage; the key handler below reaches only OnEnterStage.
        UIEventListener.Get(m_enterFinite).onClick += OnEnterStage;
        UIEventListener.Get(m_enterFinite).onKey = delegate (GameObject go, KeyCode key)
        {
            // Space arrives as the key parameter, while the joystick button is read from Input for
            // the current frame.
            if(key == KeyCode.Space|| Input.GetKeyDown(KeyCode.JoystickButton0))
            {
                OnEnterStage(go);
            }
        };
        // Registers the shop and right-arrow buttons as guide targets for the first shop visit and
        // the first role change.
        PlayerGuideMain.share.InitData(m_enterShop.transform, new Transform[] { m_enterShop.transform }, GuideManager.GuideType.FirstEnterWeaponShop);
        PlayerGuideMain.share.InitData(buttonRight.transform, new Transform[]{buttonRight.transform}, GuideManager.GuideType.FirstChangeRole);
    }

    /// <summary>
    /// Hides the shared common panel before changing page; the shop, treasure, happy-time,
    /// activity, skate and settings entries below do the same.
    /// </summary>
    public void OnEnterMission(GameObject go)
    {
        UIStateManager.share.ShowCommon(false);
        UIStateManager.share.ToStateMission();
    }

    public void OnEnterShop(GameObject go)
    {
        UIStateManager.share.ShowCommon(false);
        UIStateManager.share.ToStateShop();
    }

    public void OnEnterTreasure(GameObject go)
    {
        UIStateManager.share.ShowCommon(false);
        UIStateManager.share.ToStateTreasure();
    }

    /// <summary>
    /// Opens the happy-time page on the day since registration. Example: 200000 seconds after
    /// registerTime gives 200000 / 86400 = 2, the third day counting from 0.
    /// </summary>
    public void OnEnterHappyTime(GameObject go)
    {
        UIStateManager.share.ShowCommon(false);
        // The button shows only in the week after registration; its page is the day of that week.
        UIStateManager.share.ToStateHappyTime((ServerTime.CurrentSecond - GameDataMng.UserInfo.registerTime) / 86400);
    }

    public void OnEnterActivity(GameObject go)
    {
        UIStateManager.share.ShowCommon(false);
        UIStateManager.share.ToStateActivity();
    }

    public void OnEnterSkate(GameObject go)
    {
        UIStateManager.share.ShowCommon(false);
        UIStateManager.share.ToStateSkate();
    }

    /// <summary>
    /// Disables the enter button's collider at once so repeated taps cannot start more EnterStage
    /// coroutines; EnterStage or ChangeRole turns it back on.
    /// </summary>
    public void OnEnterStage(GameObject go)
    {
        StartCoroutine(EnterStage());
        m_enterFinite.GetComponent<BoxCollider>().enabled = false;
        if(animationEnter != null)
        {
            animationEnter.Play();
        }
    }

    /// <summary>
    /// Waits half a second so the button animation can play, then opens the mode chooser for an
    /// unlocked role or shows a one-button message box for a locked one.
    /// </summary>
    IEnumerator EnterStage()
    {
        yield return new WaitForSeconds(0.5f);
        m_enterFinite.GetComponent<BoxCollider>().enabled = true;       
        // The stage mode is set to Finite before the lock check, so it is changed even when the
        // role turns out to be locked.
        GameDataMng.UserInfo.StageMode = StageModeType.Finite;
        RoleInfo roleInfo = UserInfoUtil.GetOneRoleInfo(SelectRole);
        if (roleInfo.IsUnLock())
        {
            UIStateManager.share.ShowCommon(false);
            UIStateManager.share.ToStateChooseMode();
        }
        else
        {
            UIMessageBox.Create(mUIRoot, new MessageBoxData() { body = "该角色未解锁", Single = true });
        }
    }

    public void OnEnterSettings(GameObject go)
    {
        UIStateManager.share.ShowCommon(false);
        UIStateManager.share.ToStateSetting();
    }
    
    /// <summary>
    /// Unlike the other entries, this one leaves the common panel as it is.
    /// </summary>
    void OnEnterRank(GameObject go)
    {
        UIStateManager.share.ToStateRank();
    }

    /// <summary>
    /// Opens the upgrade page only for an unlocked role; a locked role gets the same message box as
    /// EnterStage.
    /// </summary>
    void OnLevelRole(GameObject go)
    {
        RoleInfo roleInfo = UserInfoUtil.GetOneRoleInfo(SelectRole);
        if (roleInfo.IsUnLock())
        {
            UIStateManager.share.ShowCommon(false);
            UIStateManager.share.ToStateRoleUpgrade();
        }else{
            UIMessageBox.Create(mUIRoot, new MessageBoxData() { body = "该角色未解锁", Single = true });
        }
    }

    void ShowMissionFinishNumber()
    {
        SetMissionButton(MissionFinishNumber());
    }
    /// <summary>
    /// Zero or a negative count hides both the number label and the badge; a positive count shows
    /// the badge and writes the number into LabelMessage.
    /// </summary>
    void SetMissionButton(int number)
    {
        GameObject text = GenericHelper.FindChildByName(m_enterMission, "LabelMessage", true);
        GameObject text2 = GenericHelper.FindChildByName(m_enterMission, "Message", true);
        if (number <= 0)
        {
            number = 0;
            text.SetActive(false);
            text2.SetActive(false);
        }
        else
        {
            text2.SetActive(true);
            text.GetComponent<UILabel>().text = number.ToString();
        }
    }

    /// <summary>
    /// Shop icon sprite is "HP_" plus the current weapon's base-data name; a UISprite is added
    /// first if the icon object has none.
    /// </summary>
    void SetEnterShopIcon()
    {
        WeaponInfo weapon = UserInfoUtil.GetCurrentWeapon();
        string name = "HP_" + weapon.GetBaseData().name;
        if (m_shopIcon.GetComponent<UISprite>() == null)
        {
            m_shopIcon.AddComponent<UISprite>();
        }
        m_shopIcon.GetComponent<UISprite>().spriteName = name;
    }

    void SetRoleIcon()
    {
        RoleInfo role = UserInfoUtil.GetOneRoleInfo(SelectRole);
        // Concatenating with "" turns a null sprite name into an empty string before it is
        // assigned.
        string name = "" + role.baseData().spriteNameInGame;
        if (spriteCap.GetComponent<UISprite>() == null)
        {
            spriteCap.AddComponent<UISprite>();
        }
        spriteCap.GetComponent<UISprite>().spriteName = name;
    }

    /// <summary>
    /// Counts entries of checkMissionList whose value is false; that count is the number shown on
    /// the mission badge.
    /// </summary>
    int MissionFinishNumber()
    {
        int number = 0;

        foreach(KeyValuePair<int, bool> p in GameDataMng.UserInfo.checkMissionList)
        {
            if (p.Value == false)
            {
                number++;
            }
        }

        return number;
    }

    /// <summary>
    /// Both badge objects are turned on and filled first, then hidden again when the count is zero;
    /// MilestoneFinishNumber is computed twice here.
    /// </summary>
    void ShowMilestoneFinishNumber()
    {
        GameObject go = GenericHelper.FindChildByName(gameObject, "Button - Milestone", true);
        GenericHelper.FindChildByName(go, "LabelMessage", true).SetActive(true);
        GenericHelper.FindChildByName(go, "Message", true).SetActive(true);
        GenericHelper.FindChildByName(go, "LabelMessage", true).GetComponent<UILabel>().text = MilestoneFinishNumber().ToString();
        if(MilestoneFinishNumber() == 0)
        {
            GenericHelper.FindChildByName(go, "LabelMessage", true).SetActive(false);
            GenericHelper.FindChildByName(go, "Message", true).SetActive(false) ;
        }      
    }

    /// <summary>
    /// A milestone counts when Mileages has reached its condition1 and MileageList has no entry for
    /// its id. Example: Mileages 5000 against condition1 3000 with no entry for that id adds one.
    /// </summary>
    int MilestoneFinishNumber()
    {
        int number = 0;

        foreach(KeyValuePair<int, MilestoneConfig> kvp in GameDataMng.GameInfo.MilestoneConfigData)
        {
            MilestoneConfig milestone = kvp.Value;
            if (GameDataMng.UserInfo.Mileages >= milestone.condition1 && !GameDataMng.UserInfo.MileageList.ContainsKey(milestone.id))
            {
                number++;
            }
        }

        return number;
    }

    /// <summary>
    /// Clears m_start so the next Init rebuilds the page, and clears every character item still
    /// alive before emptying the list.
    /// </summary>
    public void Reset()
    {
        m_start = false;
        foreach(UICharacterItem character in characters)
        {
            if(character)
            {
                character.Clear();
            }
        }
        characters.Clear();
    }

    /// <summary>
    /// Steps to the previous role with wraparound, slides the current model 1000 units left over
    /// 1.5 seconds, then builds the new model and stats. With four roles, index 0 becomes -1 and
    /// then 3.
    /// </summary>
    public void OnChangeRoleLeft(GameObject go)
    {
        // While the guide is unfinished both arrows are hidden so no second change can start
        // mid-slide; DestroyPastRole shows them again.
        if(!GameDataMng.UserInfo.finishGuide)
        {
            buttonLeft.SetActive(false);
            buttonRight.SetActive(false);
        }

        SelectRole--;
        if (SelectRole < 0)
        {
            // The setter briefly stored -1 into GameRuntimeData.currentSelectPeople; this
            // assignment overwrites it with the wrapped index.
            SelectRole = roleAmount - 1;
        }
        firstChange = false;
        GameObject roleCharacter = GenericHelper.FindChildByPartName(pivotOfRole, "Character", true);
        
        GameObject anchor = GenericHelper.FindChildByName(gameObject, "RolePiot", true);
        // Moving the old model to the "RolePiot" anchor takes it out of pivotOfRole, so it can
        // slide away on its own while the new model is added to the pivot.
        roleCharacter.transform.parent = anchor.transform;

        Vector3 target = new Vector3(roleCharacter.transform.localPosition.x - 1000 , 0, 0);
        // When the tween ends, iTween calls DestroyPastRole on this object with the old model as
        // argument, which removes it.
        iTween.MoveTo(roleCharacter, iTween.Hash("position", target, "time", 1.5f, "islocal", true,
                    "oncompletetarget", gameObject, "oncomplete", "DestroyPastRole", "oncompleteparams", roleCharacter));
        judgeDirection = 0;

        ChangeRole();
        SetRoleInfo(SelectRole);
    }

    /// <summary>
    /// Mirror of OnChangeRoleLeft: steps to the next role, wraps past the last back to 0, and
    /// slides the old model 1000 units right. It also registers the buy button as the target of the
    /// first-buy guide step.
    /// </summary>
    public void OnChangeRoleRight(GameObject go)
    {
        PlayerGuideMain.share.InitData(buttonBuyRole.transform, new Transform[]{buttonBuyRole.transform}, GuideManager.GuideType.FirstBuyRole);
        if (!GameDataMng.UserInfo.finishGuide)
        {
            buttonLeft.SetActive(false);
            buttonRight.SetActive(false);
        }

        SelectRole++;
        // With four roles, index 3 becomes 4 and wraps to 0.
        if (SelectRole >= roleAmount)
        {
            SelectRole = 0;
        }

        GameObject roleCharacter = GenericHelper.FindChildByPartName(pivotOfRole, "Character", true);

        GameObject anchor = GenericHelper.FindChildByName(gameObject, "RolePiot", true);
        roleCharacter.transform.parent = anchor.transform;

        Vector3 target = new Vector3(roleCharacter.transform.localPosition.x + 1000, 0, 0);
        iTween.MoveTo(roleCharacter, iTween.Hash("position", target, "time", 1.5f, "islocal", true,
                     "oncompletetarget", gameObject, "oncomplete", "DestroyPastRole", "oncompleteparams", roleCharacter));
        judgeDirection = 1;
        ChangeRole();
        SetRoleInfo(SelectRole);
    }


    /// <summary>
    /// Shared tail of both arrow handlers: updates the runtime costume and selection, resets the
    /// enter button, changes the background, spawns the new model and hides the lock controls until
    /// SetButtons runs.
    /// </summary>
    private void ChangeRole()
    {
        RoleInfo roleInfo = UserInfoUtil.GetOneRoleInfo(SelectRole);
        // Only an unlocked role updates currentCostume, so a locked role leaves the previous
        // costume in place for OnDisable to compare against.
        if (roleInfo.IsUnLock())
        {
            GameRuntimeData.currentCostume = GameDataMng.UserInfo.costumeSelectList[SelectRole];
        }

        // Stops every coroutine on this object, including a waiting EnterStage, so the enter
        // button's collider is turned back on for the next tap.
        StopAllCoroutines();
        m_enterFinite.GetComponent<BoxCollider>().enabled = true;
        StartCoroutine(Background.share.OnChangeBackGround());

        GameRuntimeData.currentSelectPeople = SelectRole;
        UserInfoUtil.SelectRole(SelectRole);

        firstChange = false;
        InitCharacterModel();
        // These three controls stay hidden during the slide-in; the tween's completion call to
        // SetButtons decides which ones appear.
        m_locked.SetActive(false);
        buttonBuyRole.SetActive(false);
        buttonToStageFinite.SetActive(false);
        SetRoleIcon();
    }

    /// <summary>
    /// Copies the role's display name, level and description into the info labels.
    /// </summary>
    void SetHomePageInfo(RoleInfo role)
    {
        inforName.GetComponent<UILabel>().text = role.GetNameUI();
        inforLV.GetComponent<UILabel>().text = role.Level.ToString();
        inforRole.GetComponent<UILabel>().text = role.GetRoleDescription();
    }

    /// <summary>
    /// Writes the role's base-data heart value into the "HP" label under "Prop1"; it also replaces
    /// the shared roleInfo field.
    /// </summary>
    void ShowHeartHp()
    {
        roleInfo = UserInfoUtil.GetOneRoleInfo(selectRole);
        PlayerData pd = roleInfo.baseData();
        int hpPlus = pd.heart;
        GameObject HP = GenericHelper.FindChildByName(gameObject, "Prop1", true);
        GameObject UIHP = GenericHelper.FindChildByName(HP, "HP", true);
        UIHP.GetComponent<UILabel>().text = hpPlus.ToString();
    }

    void SetUpgradeInfo(bool flag)
    {
    }

    /// <summary>
    /// Fills the stat panel for a role. The weapon comes from the costume selected for that role,
    /// through the costume's additionalSkillID, and each stat grows by a per-level step from level
    /// 1.
    /// </summary>
    void SetRoleInfo(int selectRole)
    {
        int costumeInfo = GameDataMng.UserInfo.costumeSelectList[selectRole];
        int weaponID = GameDataMng.GameInfo.CostumeConfigs[costumeInfo].additionalSkillID;
        WeaponData weaponData;
        weaponData = GameRuntimeData.GetWeaponData(weaponID);

        roleInfo = UserInfoUtil.GetOneRoleInfo(selectRole);
        roleName.text = roleInfo.baseData().nameUI;
        labelMaxLevel.text = string.Format("/{0}", roleInfo.GetMaxLevel().ToString());
        labelCurrentLevel.text = roleInfo.Level.ToString();
        ShowHeartHp();
        // Damage grows linearly toward damageMax. Example: damage 10, damageMax 30, max level 5
        // gives a step of 20 / 5 = 4, so level 3 shows 10 + 2 * 4 = 18.
        float diffDamage = (weaponData.damageMax-weaponData.damage)/roleInfo.GetMaxLevel();
        float currentDamage = weaponData.damage + (roleInfo.Level-1) * diffDamage;
        // Duration adds continueTime per level above 1 and cooldown subtracts timeCD per level;
        // with usedTime 5, continueTime 1 at level 3 the duration is 7.
        float currentTime = weaponData.usedTime + (roleInfo.Level-1) * roleInfo.baseData().continueTime;
        float currentCD = weaponData.coolingTime - (roleInfo.Level - 1) * roleInfo.baseData().timeCD;
        // At or above max level the damage label shows damageMax directly rather than the formula
        // value; the "0" format rounds every stat to a whole number.
        if (roleInfo.Level >= roleInfo.GetMaxLevel())
        {
            labelOld2.text = weaponData.damageMax.ToString("0");
            labelOld3.text = currentTime.ToString("0") + "秒";
            labelOld4.text = currentCD.ToString("0") + "秒";
        }
        else if (roleInfo.Level < roleInfo.GetMaxLevel())
        {
            int materialItemId;
            int materialValue;
            float needScore;
            int maxMaterialValue = roleInfo.GetMaxCost();
            roleInfo.GetUpgradePrice(out materialItemId, out materialValue);
            roleInfo.GetUpgradeScore(out needScore);

            ItemConfig itemConfig;
            // Below max level the labels update only when the upgrade material's item config
            // exists; otherwise the error is logged and the labels keep their previous text.
            if (GameDataMng.GameInfo.ItemConfig.TryGetValue(materialItemId, out itemConfig) && itemConfig != null)
            {
                SetUpgradeInfo(true);
                labelOld2.text = currentDamage.ToString("0");
                labelOld3.text = currentTime.ToString("0") + "秒";
                labelOld4.text = currentCD.ToString("0") + "秒";
            }
            else
            {
                Debug.LogError("cannot find item by id: " + materialItemId);
            }
            
        }
    }

    /// <summary>
    /// Completion target of the slide-out tween: shows the arrows again during the guide and
    /// destroys the old model passed as the tween's parameter.
    /// </summary>
    void DestroyPastRole(GameObject go)
    {
        if (!GameDataMng.UserInfo.finishGuide)
        {
            buttonLeft.SetActive(true);
            buttonRight.SetActive(true);
        }
        Destroy(go);
    }

    void ChangeToStateStage()
    {
        UIStateManager.share.ToStateStarReward();
    }
    /// <summary>
    /// Completion target of the slide-in tween, called with the role's info: picks which of the
    /// lock icon, buy button and unlock-condition button to show.
    /// </summary>
    private void SetButtons(RoleInfo roleInfo)
    {
        if (roleInfo.IsUnLock())
        {
            m_locked.SetActive(false);
            buttonBuyRole.SetActive(false);
            buttonToStageFinite.SetActive(false);
        }
        else if (!roleInfo.IsUnLock())
        {
            // A non-zero unlock condition means the role is earned in challenge mode rather than
            // bought; zero means it is for sale.
            int roleStarAmount = roleInfo.GetUnlockCondition();
            if (roleStarAmount != 0)
            {
                m_locked.SetActive(false);
                buttonBuyRole.SetActive(false);
                buttonToStageFinite.SetActive(true);
                UILabel labelStage = GenericHelper.FindChildWidgetByName<UILabel>(buttonToStageFinite, "Stage", true);
                // Values below 1000 are a stage number; values of 1000 or more carry a star count
                // in the remainder. Example: 12 means stage 12, 1030 means 30 stars.
                if (roleStarAmount < 1000)
                {
                    if (labelStage)
                    {
                        labelStage.text = string.Format("通过挑战模式第{0}关后解锁", roleStarAmount);
                    }
                }
                else
                {
                    int realStarAmount = roleStarAmount%1000;
                    if (labelStage)
                    {
                        labelStage.text = string.Format("挑战模式累计{0}个星星数之后解锁", realStarAmount);
                    }
                }
                // The unlock-condition button is rebound each time with =, so only one handler
                // stays attached; it opens the star-reward page.
                UIEventListener.Get(buttonToStageFinite).onClick = ((GameObject go) => { ChangeToStateStage(); });
            }
            else
            {
                m_locked.SetActive(true);
                buttonBuyRole.SetActive(true);
                buttonToStageFinite.SetActive(false);


                PlayerData data = roleInfo.baseData();
                // The diamond price takes priority; the coin price is shown only when the diamond
                // price is zero, and when both are zero the label and icon keep their previous
                // contents.
                if (data.priceDiamond != 0)
                {
                    UILabel labelBuy = GenericHelper.FindChildWidgetByName<UILabel>(buttonBuyRole, "Label", true);
                    labelBuy.text = string.Format("{0}", data.priceDiamond);
                    UISprite spriteBuy = GenericHelper.FindChildWidgetByName<UISprite>(buttonBuyRole, "Sprite1", true);
                    spriteBuy.spriteName = "diamond";
                }
                else if (data.priceCoin != 0)
                {
                    UILabel labelBuy = GenericHelper.FindChildWidgetByName<UILabel>(buttonBuyRole, "Label", true);
                    labelBuy.text = string.Format("{0}", data.priceCoin);
                    UISprite spriteBuy = GenericHelper.FindChildWidgetByName<UISprite>(buttonBuyRole, "Sprite1", true);
                    spriteBuy.spriteName = "money";

                }
            }
        }
    }

    /// <summary>
    /// Buys the selected role when IsLock is 0, paying in diamonds if it has a diamond price and
    /// otherwise in gold. Otherwise it just hides the buy button.
    /// </summary>
    void OnBuyRole(GameObject go)
    {
        RoleInfo roleInfo = UserInfoUtil.GetOneRoleInfo(SelectRole);
        if (roleInfo.IsLock == 0)
        {
            if (roleInfo.GetPriceDiamond() > 0)
            {
                if (GameDataMng.UserInfo.Diamond >= roleInfo.GetPriceDiamond())
                {
                    UserInfoUtil.UseDiamond(roleInfo.GetPriceDiamond());
                    BuyRoleInAllSituation(roleInfo);
                    // Saved only after the currency is deducted and the role is added, so both
                    // changes are written together.
                    UserInfoUtil.Save();
                }
                else
                {
                    // Not enough currency opens a message box whose confirm button leads to the
                    // charge page for that currency (2 for diamonds, 1 for gold); the early return
                    // skips the guide registration below.
                    createInforTalkLabel("钻石不足，是否去购买钻石？", 2);
                    return;
                }
            }
            else
            {
                if(GameDataMng.UserInfo.Gold >= roleInfo.GetPriceGold())
                {
                    UserInfoUtil.UseGold(roleInfo.GetPriceGold());
                    BuyRoleInAllSituation(roleInfo);
                    UserInfoUtil.Save();
                }
                else
                {
                    createInforTalkLabel("金币不足，是否去购买金币？", 1);
                    return ;
                }                
            }
                
        }
        else
        {
            buttonBuyRole.SetActive(false);
        }

        // Reached after a successful purchase or when the role was not buyable; it points the next
        // guide step at the role-info button.
        PlayerGuideMain.share.InitData(m_buttonRoleInfor.transform, new Transform[]{m_buttonRoleInfor.transform}, GuideManager.GuideType.FirstEnterRoleShop);
    }

    /// <summary>
    /// Applies a purchase: flags which currency changed, replays the unlock effect, adds the role
    /// at one more level and refreshes the page and stats for it.
    /// </summary>
    private void BuyRoleInAllSituation(RoleInfo roleInfo)
    {
        if (roleInfo.GetPriceDiamond() > 0)
        {
            GameRuntimeData.diamondChange = true;
            // Only diamond purchases are reported to TalkingData; gold purchases just set
            // goldChange.
            TalkingDataHelper.OnPurchaseItem("解锁角色： " + roleInfo.GetNameUI(), 1, roleInfo.GetPriceDiamond());
        }
        else
        {
            GameRuntimeData.goldChange = true;
        }

        // Turning the effect off before on makes it start again even if it was still active from
        // an earlier purchase.
        effectBuyRole.SetActive(false);
        effectBuyRole.SetActive(true);

        UserInfoUtil.AddCharacter(roleInfo);
        roleInfo.AddOneLevel();
        SetHomePageInfo(roleInfo);
        buttonBuyRole.SetActive(false);
        m_locked.SetActive(false);
        UIStateManager.share.ShowCommon(true);
        // The role is now unlocked, so its selected costume becomes the runtime costume that
        // OnDisable may save.
        GameRuntimeData.currentCostume = GameDataMng.UserInfo.costumeSelectList[SelectRole];
        // Marks the role's base costume as owned, using the inverse of Init's mapping: role index
        // 1 gives key (1 + 1) * 1000 = 2000.
        GameDataMng.UserInfo.costumeList[(SelectRole + 1) * 1000] = true;
        SetRoleInfo(SelectRole);
        
    }

    /// <summary>
    /// Loads the UI prefab of the selected role's chosen costume, adds it under the pivot, slides
    /// it 2 units into place over 1 second and ends with SetButtons. It then applies the layer,
    /// tint, weapon and info labels.
    /// </summary>
    void InitCharacterModel()
    {
        RoleInfo roleInfo = UserInfoUtil.GetOneRoleInfo(SelectRole);
        int index = GameDataMng.UserInfo.costumeSelectList[SelectRole];
        string filename = GameDataMng.GameInfo.CostumeConfigs[index].uiPrefab;
        GameObject character = Resources.Load<GameObject>(filename);

        // The pivot's rotation is reset before adding the child so the new model does not inherit
        // a turn left from earlier.
        pivotOfRole.transform.rotation = Quaternion.identity;
        uiCharacter = NGUITools.AddChild(pivotOfRole, character);
        
        Vector3 targetPosition= new Vector3();
        
        if(firstChange)
        {
            // First build after Init: the model starts 2 units left of its prefab position and
            // tweens back to it.
            targetPosition = uiCharacter.transform.localPosition;
            uiCharacter.transform.localPosition -= new Vector3(2f, 0f, 0f);
            iTween.MoveTo(uiCharacter, iTween.Hash("position", targetPosition, "time", 1f, "islocal", true,
                    "oncompletetarget", gameObject, "oncomplete", "SetButtons", "oncompleteparams", roleInfo));
        }
        else
        {
            // After a left step the model enters from the right: it starts at x + 2 and ends at x.
            // After a right step it starts at x - 2 and ends at x. In this branch the target's y
            // and z are 0.
            if(judgeDirection == 0)
            {
                uiCharacter.transform.localPosition += new Vector3(2f, 0, 0);
                targetPosition = new Vector3(uiCharacter.transform.localPosition.x - 2f, 0, 0);
            }
            else if(judgeDirection == 1)
            {
                uiCharacter.transform.localPosition -= new Vector3(2f, 0, 0);
                targetPosition = new Vector3(uiCharacter.transform.localPosition.x + 2f, 0, 0);
            }
            
            iTween.MoveTo(uiCharacter, iTween.Hash("position", targetPosition, "time", 1f, "islocal", true,
                 "oncompletetarget", gameObject, "oncomplete", "SetButtons", "oncompleteparams", roleInfo));
        }

        // Only costume index 2001 gets the repeating effect; any other costume cancels every
        // pending Invoke on this component, which stops a PlayFx loop left from an earlier model.
        if (index == 2001)
        {
            InvokeRepeating("PlayFx", 0.2f, GameRuntimeData.loopAnimationTime);
        }
        else
        {
            CancelInvoke();
        }

        ShowCharacter();
        ShowWeapon();
        SetHomePageInfo(roleInfo);
    }

    /// <summary>
    /// Repeated by InvokeRepeating for costume 2001: one pass of StateCharacterUp's PlayFx loop, the
    /// typhoon effect on the model shown until just before the next pass.
    /// </summary>
    void PlayFx()
    {
        // The effect is spawned once and reused; every later pass only moves it onto the current
        // model and turns it on.
        if (typhoonFx == null)
        {
            GameObject prefab = Resources.Load("Effects/Player/fx_typhoon_UI") as GameObject;
            typhoonFx = Spawner.Spawn(prefab, Vector3.zero, Quaternion.identity);
        }
        typhoonFx.transform.SetParent(uiCharacter.transform, false);
        typhoonFx.SetActive(true);
        StartCoroutine(HideFx(typhoonFx));
    }

    /// <summary>
    /// Hides the effect 0.2 seconds before the next PlayFx pass, matching the 0.2 second first
    /// delay passed to InvokeRepeating.
    /// </summary>
    IEnumerator HideFx(GameObject fx)
    {
        yield return new WaitForSeconds(GameRuntimeData.loopAnimationTime - 0.2f);
        if (fx != null)
        {
            fx.SetActive(false);
        }
    }

    /// <summary>
    /// The typhoon effect instance shared across PlayFx passes; it is created lazily on the first
    /// pass.
    /// </summary>
    GameObject typhoonFx;

    /// <summary>
    /// Puts the whole model on the "ModelUI" layer and tints the first skinned mesh's material with
    /// the grey color field.
    /// </summary>
    private void ShowCharacter()
    {
        GenericHelper.SetLayer(uiCharacter, layer);
        uiCharacter.GetComponentInChildren<SkinnedMeshRenderer>().material.color = color;
    }

    /// <summary>
    /// Replaces the weapon models on the current character with the main weapon's UI prefab. The
    /// old weapons are cleared first, so a missing prefab leaves the character with none.
    /// </summary>
    private void ShowWeapon()
    {
        WeaponData data = GameRuntimeData.GetWeaponData(GameDataMng.UserInfo.MainWeapon);

        ClearWeapon();

        GameObject prefab = Resources.Load<GameObject>(data.prefabUI);
        if (prefab == null)
        {
            return;
        }
        ShowOneWeapon(prefab, ref weaponRight, "main_hand");

        // Off-hand weapons reuse the same prefab in the "off_hand" bone.
        if (data.offHand)
        {
            ShowOneWeapon(prefab, ref weaponLeft, "off_hand");
        }
    }

    /// <summary>
    /// Destroys both weapon objects if they still exist; Unity's bool check on them skips ones
    /// already destroyed.
    /// </summary>
    void ClearWeapon()
    {
        if (weaponLeft)
        {
            Destroy(weaponLeft.gameObject);
        }

        if (weaponRight)
        {
            Destroy(weaponRight.gameObject);
        }
    }

    /// <summary>
    /// Attaches the prefab under the named bone's "weaponScale" child, then sets its layer and
    /// tint. The ref parameter stores the new object in the caller's field so ClearWeapon can
    /// remove it later.
    /// </summary>
    void ShowOneWeapon(GameObject prefab, ref GameObject weapon, string name)
    {
        GameObject arm = GenericHelper.FindChildByName(uiCharacter, name, true);
        GameObject scale = GenericHelper.FindChildByName(arm, "weaponScale", true);
        weapon = NGUITools.AddChild(scale, prefab);
        GenericHelper.SetLayer(weapon, "ModelUI");
        weapon.GetComponentInChildren<MeshRenderer>().material.color = color;
    }
    string iconName;

    MissionInfo missionInfo;
    /// <summary>
    /// Guard for Init: true after Init runs, false again after Reset.
    /// </summary>
    bool m_start = false;
   
    string layer = "ModelUI";
    /// <summary>
    /// Grey tint, with every RGB channel at about 0.59, applied to both the character and weapon
    /// materials.
    /// </summary>
    Color color = new Color(0.5882353f, 0.5882353f, 0.5882353f);
    GameObject weaponLeft;
    GameObject weaponRight;
    GameObject characterName;
    UILabel roleName;
    UILabel labelMaxLevel;
    UILabel labelCurrentLevel;
    RoleInfo roleInfo;
    UILabel labelOld2;
    UILabel labelOld3;
    UILabel labelOld4;

    private GameObject buttonLeft;
    private GameObject buttonRight;

    /// <summary>
    /// Shows a message box with a callback; only a result of 1 acts, opening the charge page for
    /// type 1 or 2, and any other type does nothing.
    /// </summary>
    public void createInforTalkLabel(string str, int type)
    {
        MessageBoxData data = new MessageBoxData()
        {
            body = str,
        };

        UIMessageBox.Create(mUIRoot, data, (int n) =>
        {
            if (n == 1)
            {
                if (type == 1)
                {

                    UIStateManager.share.ToStateCharge(1);
                }
                else if (type == 2)
                {

                    UIStateManager.share.ToStateCharge(2);
                }
            }
        });

    }

    /// <summary>
    /// On the first login of the month, or when LastLoginTime is 0, clears the reward flag of every
    /// cumulative-charge activity. It then always rebuilds the skate infos from scratch.
    /// </summary>
    private void ResetUserInfo()
    {

        if (Utility.IsFirstLandThisMonth() || GameDataMng.UserInfo.LastLoginTime == 0)
        {
            if (GameDataMng.UserInfo.activityMissionList.Count != 0)
            {
                foreach (KeyValuePair<int, ActivityInfo> kvp in GameDataMng.UserInfo.activityMissionList)
                {
                    // The activity type is the key divided by SORT_VOLUME: key 305 gives type 3.
                    int type = kvp.Key / SORT_VOLUME;
                    if (type == (int)ActivityInfo.ACTIVITY_TYPE.TYPE_CUMULATIVE_MONEY_OP_CHARGE)
                    {
                        kvp.Value.isReward = false;
                    }

                }


            }
        }

        GameDataMng.UserInfo.SkateInfos.Clear();
        GameDataMng.UserInfo.SetSkateInfos();
    }

	/// <summary>
	/// Saves the runtime costume when leaving the page, and writes only when it differs from the
	/// stored one, so visits that do not change the costume skip the save.
	/// </summary>
	void OnDisable() {
		if (GameDataMng.UserInfo.currentSelectCostume != GameRuntimeData.currentCostume) {
			GameDataMng.UserInfo.currentSelectCostume = GameRuntimeData.currentCostume;
			UserInfoUtil.Save ();
		}
	}
}
