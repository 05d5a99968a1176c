/*
 * Drives the in-game HUD for a shooting stage. Start builds one heart per hit point, hides the
 * power-up buttons, and switches between the mileage bar and the mission display according to the
 * stage mode. Each frame, LateUpdate updates mileage, and Update drains the cooldown fill of every
 * visible power-up button and keeps world-anchored destroy markers over their targets. The OnShow*
 * methods record a duration and start time that Update reads. The gameplay code calls the other
 * public methods directly or through the static instance to play hit hints, update hearts, and
 * hand control to GSStateManager for pause, death and mission end.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Permissions;

public class GSPanelMain : SceneState
{
    /// <summary>
    /// Set by outside code; LateUpdate plays the coin pickup effect once for it and then clears it.
    /// </summary>
    [HideInInspector]
    public bool DiamondEffect = false;

    [HideInInspector]
    public ScoreFrom sf;

    [HideInInspector]
    public Vector3 effectPosition;

    public UIGrid grid;

    [HideInInspector]
    public Vector3 scoreNumPos;

    /// <summary>
    /// Heart i of the HP bar sits at index i, in the order createHeartHp instantiates them;
    /// UpdateHealthPoint relies on this order.
    /// </summary>
    public List<HealthPoint> HpList = new List<HealthPoint>();

    /// <summary>
    /// Maps a world object to the UI marker that follows it on screen; Update moves each marker
    /// every frame, and OnShowDestroyHint adds to and prunes this map.
    /// </summary>
    private Dictionary<GameObject,GameObject> DestroyHintList = new Dictionary<GameObject,GameObject>();

    /// <summary>
    /// Scratch collection used by OnShowDestroyHint, because entries cannot be removed from
    /// DestroyHintList while it is being enumerated.
    /// </summary>
    private Dictionary<GameObject,GameObject> DestroyHintRemoveList = new Dictionary<GameObject,GameObject>();

    private const string ButtonFastforwardName = "ButtonFastforward";

    private const string ButtonGuardName = "ButtonGuard";

    private const string ButtonMagnetName = "ButtonMagnet";

    private const string ButtonCustomShield = "ButtonCustomShield";

    private Animation _bossCrazy;

    public static GSPanelMain instance
    {
        get;
        set;
    }
    
    public TweenAlpha m_tweenHurtHint;

    public GameObject[] m_tweenWaterHint;

    //---------------首页界面-------------
    public GameObject enemyHpBars;

    public UISlider m_mileage;

    public UILabel m_mileageLabel;

    public GameObject m_pause;

    public GameObject m_panelPause;

    public GameObject labelHit;

    public UISlider m_ammoSlider;

    public UILabel m_ammoLabel;

    //---------------第一关教学------------
    public GameObject m_Hint;

    public TweenAlpha m_HintBarrierTween;

    public UISprite m_ShootHead;

    public TweenAlpha m_ShootHeadTween;

    public GameObject m_panelMission;

    //---------------蓄力相关--------------
    public GameObject m_charge;

    //---------------获取人质---------
    public GameObject m_sliderEnery;

    //---------------RolerHp---------
    public GameObject m_sliderHp;

    //------------------BossHp--------
    public GameObject m_sliderBoss;

    //------------VehicleHp-----------
    public GameObject m_sliderVehicleHp;

    public GameObject buttonChargeFast;


    public GameObject scoreNumber;

    public GameObject playerEffect;

    public GSMaskBlack m_maskBlack;

    StageFiniteMissionConfig missionConfig;

    /// <summary>
    /// Set to GameScore.HpAmountMax when the hearts are built.
    /// </summary>
    public int hpAmount;

    GameObject ButtonFastforward;

    GameObject ButtonGuard;

    GameObject ButtonMagnet;

    GameObject buttonCustomeShield;

    GameObject buttonSkill;

    GameObject buttonCharge;

    UILabel fpsLabel;

    float fpsCounter = 0.0f;

    float fpsTimer = 0.0f;

    /// <summary>
    /// Time.time at which each button was last shown; paired with the matching default time below
    /// as the start of its countdown.
    /// </summary>
    private float FastforwardTime;
    private float GuardTime;
    private float MagnetTime;
    private float skillTime;
    private float chargeTime;

    /// <summary>
    /// Countdown length in seconds for each button, as passed to the OnShow* methods. These stay 0
    /// until the first call, so for the fast-forward button, which Start shows, Update divides by
    /// zero and gets infinity as soon as Time.time is positive, and the button hides on that frame.
    /// </summary>
    private float FastforwardDefaultTime;
    private float GuardDefaultTime;
    private float MagnetDefaultTime;
    private float skillDefaultTime;
    private float chargeDefaultTime;

    // Use this for initialization
    void Awake()
    {
        // Assigned in Awake so other scripts can reach the panel from their own Start.
        GSPanelMain.instance = this;
    }
    void Start()
    {
        Application.targetFrameRate = 60;

        GameObject sliderHP = GenericHelper.FindChildByName(this.gameObject, "SliderHP");
        // Builds the hearts before anything reads HpList or hpAmount.
        createHeartHp(sliderHP);

        GameRuntimeData.freeTreasureInGame = 0;

        // Every water splash hint gets the same finish callback, and all of them are rewound so
        // the first OnWaterHit plays from the start.
        for (int i = 0; i < m_tweenWaterHint.Length; i++)
        {
            m_tweenWaterHint[i].GetComponent<TweenAlpha>().SetOnFinished(new EventDelegate.Callback(this.OnTweenWaterHint));
            m_tweenWaterHint[i].GetComponent<TweenPosition>().ResetToBeginning();
            m_tweenWaterHint[i].GetComponent<TweenAlpha>().ResetToBeginning();
        }
        m_tweenHurtHint.SetOnFinished(new EventDelegate.Callback(this.OnTweenHurtHint));
        m_tweenHurtHint.ResetToBeginning();

        
        m_HintBarrierTween.SetOnFinished(new EventDelegate.Callback(OnHintBarrier));

        m_ShootHeadTween.SetOnFinished(new EventDelegate.Callback(OnShootHead));

        // During the unfinished tutorial in boss mode, the pause button stays hidden.
        if (!GameDataMng.UserInfo.finishGuide && GameDataMng.UserInfo.StageMode == StageModeType.SingleBossPlay)
        {
            m_pause.SetActive(false);
        }
        else
        {
            m_pause.SetActive(true);
        }
        UIEventListener.Get(m_pause).onClick = OnPause;

        //--------------按钮状态
        ButtonFastforward = GenericHelper.FindChildByName(transform.gameObject, ButtonFastforwardName);
        ButtonGuard = GenericHelper.FindChildByName(transform.gameObject, ButtonGuardName);
        ButtonMagnet = GenericHelper.FindChildByName(transform.gameObject, ButtonMagnetName);
        buttonCustomeShield = GenericHelper.FindChildByName(transform.gameObject, ButtonCustomShield);
		buttonSkill = GenericHelper.FindChildByName(this.gameObject, "ButtonSkill");
		buttonCharge = GenericHelper.FindChildByName(this.gameObject, "ButtonCharge");

        // Fast-forward starts visible, and every other power-up button starts hidden until its
        // OnShow* call.
        ButtonFastforward.SetActive(true);
        ButtonGuard.SetActive(false);
        ButtonMagnet.SetActive(false);
        buttonCustomeShield.SetActive(false);
        buttonSkill.SetActive(false);
        buttonCharge.SetActive(false);
        
        m_sliderEnery.SetActive(false);

        GameObject Player = GenericHelper.FindChildByName(m_sliderEnery, "Player");
        // The hostage bar's player icon follows the selected role, e.g. role 2 gives sprite
        // "play2".
        Player.GetComponent<UISprite>().spriteName = ("play" + GameDataMng.UserInfo.RoleSelected);

        if (m_mileage != null)
            m_mileage.value = 0;
        if (m_mileageLabel != null)
            m_mileageLabel.text = "0";

        GameObject StageMission = GenericHelper.FindChildByName(this.gameObject, "StageMission");

        GameObject StageFrame = GenericHelper.FindChildByName(this.gameObject, "Sprite - Frame");
        GameObject StageMileage = GenericHelper.FindChildByName(this.gameObject, "Sprite - Mileage");


        // Boss stages show the mission name in place of the mileage frame and bar, and every other
        // mode shows the reverse. Each object is checked, because any of them may be absent from
        // the panel.
        if (GameDataMng.UserInfo.StageMode == StageModeType.SingleBossPlay)
        {
            //显示任务名
            if (StageFrame)
                StageFrame.SetActive(false);
            if (StageMileage)
                StageMileage.SetActive(false);
            if (StageMission)
                StageMission.SetActive(true);
        }
        else
        {
            if (StageFrame)
                StageFrame.SetActive(true);
            if (StageMileage)
                StageMileage.SetActive(true);
            if (StageMission)
                StageMission.SetActive(false);
        }

        playerEffect = GenericHelper.FindChildByName(PlayerShoot.instance.gameObject, "Effect");

        // In infinite mode, one owned treasure-drop item is used up at stage start.
        // hasDropTreasureIncreased is set and the change is saved straight away.
        if (GameDataMng.UserInfo.StageMode == StageModeType.Infinite)
        {
            int treasureDropNum = UserInfoUtil.GetItemNum(SkillDB.SkillEnum.Skill_TreasureDrop);
            if (treasureDropNum > 0)
            {
                UserInfoUtil.UseItem(SkillDB.SkillEnum.Skill_TreasureDrop);
                SkillDB.SkillData data = Database.instance.skillDB.getSkillData(SkillDB.SkillEnum.Skill_TreasureDrop);
                TalkingDataHelper.OnUseItem(data.name, 1);
				this.hasDropTreasureIncreased = true;
				UserInfoUtil.Save(null);
            }
        }
    }

    /// <summary>
    /// 初始化ＲＯＬＥ的血量UI
    /// </summary>
    /// <param name="sliderHP"></param>
    void createHeartHp(GameObject sliderHP)
    {
        // Instantiates one heart per point of GameScore.HpAmountMax next to the role's head
        // sprite. Each heart's background is hidden and both of its sprites are set to "power".
        // Calling this again would append more hearts to HpList.
        int max = GameScore.HpAmountMax;

        hpAmount = max;

        PlayerData playerData = UserInfoUtil.GetRoleSelected();
        string spriteName = playerData.spriteNameInGame;
        UISprite heartSprite = GenericHelper.FindChildWidgetByName<UISprite>(sliderHP, "Heart");

        if (heartSprite)
        {
            heartSprite.spriteName = spriteName;
        }

        // All hearts share the background's y, so they line up on one row.
        GameObject backgroundSprite = GenericHelper.FindChildByName(sliderHP, "background");
        float heightY = backgroundSprite.transform.localPosition.y;
        float originX = heartSprite.gameObject.transform.localPosition.x;

        GameObject heartPrefab = Resources.Load<GameObject>("UI/Prefab/HeartHP");
        // Spacing is the fill sprite's width plus a 5 unit gap. heartPrefab is used here before its
        // null check below.
        int offset = GenericHelper.FindChildWidgetByName<UISprite>(heartPrefab, "HeartHPf").width + 5;
        if (heartPrefab)
        {
            for (int i = 0; i < max; i++)
            {
                GameObject obj = UnityEngine.Object.Instantiate(heartPrefab) as GameObject;
                obj.transform.SetParent(sliderHP.transform, false);
                // Heart i is centred at origin + half the head sprite + (i + 0.5) spacings - 10.
                // With a head 40 wide and spacing 25, heart 0 sits at originX + 22.5 and heart 1 at
                // originX + 47.5.
                obj.transform.localPosition = new Vector3(originX + heartSprite.width * 0.5f + (i + 0.5f) * offset - 10f, heightY, 0f); 

                GameObject bgSprite = GenericHelper.FindChildByName(obj, "Spritebg");

                if (bgSprite)
                {
                    bgSprite.SetActive(false);
                }

                HealthPoint hp = obj.GetComponent<HealthPoint>();
                if (hp)
                {
                    HpList.Add(hp);
                }
                UISprite heartHpSpriteBg = GenericHelper.FindChildWidgetByName<UISprite>(obj, "HeartHPl");
                UISprite heartHpSpriteFill = GenericHelper.FindChildWidgetByName<UISprite>(obj, "HeartHPf");

                if (heartHpSpriteBg)
                {
                    heartHpSpriteBg.spriteName = "power";
                }
                
                if (heartHpSpriteFill)
                {
                    heartHpSpriteFill.spriteName = "power";
                }
            }
        }
    }

    /// <summary>
    /// Turns one heart to its filled look by hiding the HeartHPl child and showing HeartHPf.
    /// </summary>
    public void SetGetHpStatus(GameObject go)
    {
        GameObject heartHpLGo = go.transform.FindChild("HeartHPl").gameObject;
        heartHpLGo.SetActive(false);
        GameObject heartHpFGo = go.transform.FindChild("HeartHPf").gameObject;
        heartHpFGo.SetActive(true);
    }

    public void IntoBoss(float value,bool changePos)
    {
    }

    public void SetCustomeShieldState(int cnt)
    {
        // A count of 0 or less hides the button; a positive count shows it with the count as its
        // label, e.g. 3 shows "3".
        if(cnt > 0)
        {
            buttonCustomeShield.SetActive(true);
            GameObject label = GenericHelper.FindChildByName(buttonCustomeShield, "Label");
            label.GetComponent<UILabel>().text = cnt.ToString();
        }
        else
        {
            buttonCustomeShield.SetActive(false);
        }
    }

    void LateUpdate()
    {
        if (m_mileage != null && MapLevel.instance != null)
        {
            // Fills the progress bar by the share of the level length covered so far.
            m_mileage.value = GameScore.Mileage / MapLevel.instance.levelLength;
        }

        if (m_mileageLabel != null) 
        {
            // The mileage is truncated to an int before formatting, so 123.7 shows as "123".
            m_mileageLabel.text = string.Format("{0:D1}", (int)GameScore.Mileage);
        }

        //--------------------获取钻石效果1--------
        if(DiamondEffect == true)
        {
            PickEffect("Effects/Player/fx_coinacquire");
            DiamondEffect = false;
        }
    }

    /// <summary>
    /// Spawns the coin pickup effect at the player's Effect child and kills it after 1 through a
    /// Spawner coroutine. The path argument is not read.
    /// </summary>
    void PickEffect(string path)
    {
        GameObject pickEffect = Spawner.Spawn("fx_coinacquire", Vector3.zero, Quaternion.identity);
        pickEffect.transform.parent = playerEffect.transform;
        pickEffect.transform.localPosition = Vector3.zero;
        StartCoroutine(Spawner.Kill(pickEffect, 1));
    }

    public string GetScroreSpriteName()
    {
        // Returns "NumberTen" when the weapon's special addition type matches the score source (0
        // with a boss, 1 with an obstacle). Any other pair gives "NumberFive".
        string str = "NumberFive";
        if(UserInfoUtil.GetCurrentWeapon().GetBaseData().specialAdditionType == 0 && sf == ScoreFrom.boss)
        {
            str = "NumberTen";
        }
        if (UserInfoUtil.GetCurrentWeapon().GetBaseData().specialAdditionType == 1 && sf == ScoreFrom.obstacle)
        {
            str = "NumberTen";
        }

        return str;
    }

    void AddEffect(GameObject go, Vector3 other)
    {
        // The finish callback is named by string, so renaming PickEndEffect breaks this link.
        TweenPosition tween = go.AddComponent<TweenPosition>();
        tween.from = go.transform.position;
        tween.to = other;
        tween.eventReceiver = this.gameObject;
        tween.callWhenFinished = "PickEndEffect";
    }

    public void PickEndEffect()
    {
        GameObject diamondAnim = GenericHelper.FindChildByName(transform.gameObject, "fx_ui_baoshi");

        // Turning the effect object off and on in the same call replays whatever starts when it is
        // enabled.
        if (diamondAnim)
        {
            diamondAnim.SetActive(false);
            diamondAnim.SetActive(true);
        }
    }

    public void SetDiamondEffectPosition(Vector3 value)
    {
        effectPosition = value;
    }

    void SetMileageEffect()
    {
        GameObject mileageAnim = GenericHelper.FindChildByName(transform.gameObject, "fx_ui_mileage");

        if (mileageAnim)
        {
            mileageAnim.SetActive(false);
            mileageAnim.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only visible buttons count down, and UpdateState hides a button when its time runs out,
        // so the check ends on its own.
        if (ButtonFastforward.activeSelf == true)
        {
            UpdateState(ButtonFastforward, FastforwardTime, FastforwardDefaultTime);
        }
        if (ButtonGuard.activeSelf == true)
        {
            UpdateState(ButtonGuard, GuardTime, GuardDefaultTime);

        }
        if (ButtonMagnet.activeSelf == true)
        {
            UpdateState(ButtonMagnet, MagnetTime, MagnetDefaultTime);
        }

		if (buttonSkill.activeSelf == true)
		{
			UpdateState(buttonSkill, skillTime, skillDefaultTime);
		}

		if (buttonCharge.activeSelf == true)
		{
			UpdateState(buttonCharge, chargeTime, chargeDefaultTime);
		}
        

        // The marker follows its target each frame: the target's world position is turned into a
        // screen point, its depth is zeroed, and that point is mapped back through the UI camera.
        // Pairs where either side is destroyed are skipped here.
        foreach (KeyValuePair<GameObject, GameObject> pair in DestroyHintList)
        {
            if (null != pair.Value && null != pair.Key)
            {
                Vector3 vec = Camera.main.WorldToScreenPoint(pair.Key.transform.position);
                vec.z = 0f;
                pair.Value.transform.position = UICamera.currentCamera.ScreenToWorldPoint(vec);
            }
        }
        // Escape pauses the game through the same path as the pause button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnPause(this.gameObject);
        }
    }

    void UpdateState(GameObject button, float startTime, float defaultTime)
    {
        // Progress runs from 0 to 1 over defaultTime seconds. With a start of 10, a default of 5
        // and Time.time 12.5, the fill is 0.5; at Time.time 15 it reaches 1 and the button is
        // hidden.
        float progress = (Time.time - startTime) / defaultTime;
        GameObject blockGo = GenericHelper.FindChildByName(button, "Block");
        UISprite blockSprite = blockGo.GetComponent<UISprite>();
        if (null != blockSprite)
        {
            blockSprite.fillAmount = progress;
        }
        if (progress >= 1.0f)
        {
            button.SetActive(false);
        }
    }

    //-------曲线完毕后 设定返回
    private void OnTweenHurtHint()
    {
        // Disabling the tween at its end lets OnHit restart it from the beginning.
        m_tweenHurtHint.enabled = false;
    }

    private void OnTweenWaterHint()
    {
        // The callback sits on every splash, so when any splash finishes, the tweens of all
        // splashes are disabled.
        for (int i = 0; i < m_tweenWaterHint.Length; i++)
        {
            m_tweenWaterHint[i].GetComponent<TweenAlpha>().enabled = false;
            m_tweenWaterHint[i].GetComponent<TweenPosition>().enabled = false;
        }
    }

    //-------暂停销毁
    public void OnPause(GameObject go)
    {
        // The pause button's collider is turned off so it cannot be clicked again while paused;
        // SetPauseButton(true) turns it back on.
        GSStateManager.Share.ToPause();
        SetPauseButton(false);
    }

    public void SetPauseButton(bool flag)
    {
        m_pause.GetComponent<BoxCollider>().enabled = flag;
    }

    // 恢复游戏
    public void OnResume(GameObject go)
    {
    }

    private void SaveEnergyInfo(){
        if (GameDataMng.UserInfo.StageMode == StageModeType.Infinite)
        {
            // Counts one infinite-mode run toward the daily mission before loading the next scene.
            GameRuntimeData.SetDailyMission("Infinite", 1);
        }

        SceneManager.Share.GotoNextSceneViaPreLoading("ShootLevel_2_1");
    }
    // 将关卡销毁
    public void OnMainmenu(GameObject go)
    {
        // Tells the main menu which UI state to open on arrival.
        GameRuntimeData.chooseModel = (int)UIStateId.Skate;
        SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");
    }

    public void OnToSetting(GameObject go)
    {
    }

    public void OnDie()
    {

        // Revival is offered only after the tutorial is done, and only if revives remain and the
        // player has at least the revive price in diamonds. For example, with 1 revive left, a
        // price of 50 and 40 diamonds, the game goes to the final state.
        if (GameDataMng.UserInfo.finishGuide == true)
        {
            if (GameDataMng.BattleInfo.ReviveTime > 0 && GameDataMng.UserInfo.Diamond >= GameDataMng.BattleInfo.GetRevivePrice())
            {
                GSStateManager.Share.ToRelive();
            }
            else
            {
                GSStateManager.Share.ToFinal();
            }
        }
        else
        {
            GSStateManager.Share.ToFinal();
        }
    }

    public IEnumerator OnMissionFinish(float t)
    {
        // Stops the player, waits t seconds (one extra frame in infinite mode), then finishes the
        // level and switches to the mission summary state.
        PlayerShoot.instance.OnStop();
        yield return new WaitForSeconds(t);
        if (GameDataMng.UserInfo.StageMode == StageModeType.Infinite)
        {
            yield return null;
        }
        DelayShowResult1();
    }

    private void DelayShowResult1()
    {
        PlayerShoot.instance.OnLevelFinal();
        GSStateManager.Share.ToMissionSituation();
    }

    public void OnHit()
    {
        // Re-enabling and rewinding before playing makes each new hit restart the flash even if
        // one is still running.
        m_tweenHurtHint.enabled = true;
        m_tweenHurtHint.ResetToBeginning();
        m_tweenHurtHint.PlayForward();
    }

    public void OnWaterHit()
    {
        // Range with int bounds excludes the top value, so one existing splash is picked at
        // random.
        int id = UnityEngine.Random.Range(0, m_tweenWaterHint.Length);
        m_tweenWaterHint[id].GetComponent<TweenPosition>().enabled = true;
        m_tweenWaterHint[id].GetComponent<TweenAlpha>().enabled = true;
        m_tweenWaterHint[id].GetComponent<TweenPosition>().ResetToBeginning();
        m_tweenWaterHint[id].GetComponent<TweenAlpha>().ResetToBeginning();
        m_tweenWaterHint[id].GetComponent<TweenPosition>().PlayForward();
        m_tweenWaterHint[id].GetComponent<TweenAlpha>().PlayForward();

    }

    public void UpdateHealthPoint(int amount)
    {
        // Shows the first amount hearts and hides the rest; with 5 hearts and amount 3, hearts 0
        // to 2 show and 3 to 4 hide. Any amount of 0 or less hides all hearts.
        for (int i = 0; i < HpList.Count; i++)
        {
            if (i < amount)
                HpList[i].ShowIcon();
            else
                HpList[i].HideIcon();
        }
    }

    private void OnHintBarrier()
    {
        m_Hint.gameObject.SetActive(false);
        m_HintBarrierTween.enabled = false;
    }

    private void OnShootHead()
    {
        // Reaching the end of the head-shot hint tween awards 10 points and hides the hint.
        GameScore.Score += 10;
        this.m_ShootHead.gameObject.SetActive(false);
        m_ShootHeadTween.enabled = false;
    }
    public void OnShowFastforward(float time)
    {
        // Records the duration and start time, which Update reads to drain the button's block
        // fill. Calling again while the button is visible restarts the countdown.
        FastforwardDefaultTime = time;
        ButtonFastforward.SetActive(true);
        FastforwardTime = Time.time;
    }

	public void OnShowGuard(float time)
	{
		GuardDefaultTime = time;
		ButtonGuard.SetActive(true);
		GuardTime = Time.time;
	}

	public void OnShowSkill(float time)
	{
		skillDefaultTime = time;
		buttonSkill.SetActive(true);
		skillTime = Time.time;
	}

	public void OnShowCharge(float time)
	{
		chargeDefaultTime = time;
		buttonCharge.SetActive(true);
		chargeTime = Time.time;
	}
    public void OnShowMagnet(float time)
    {
        MagnetDefaultTime = time;
        ButtonMagnet.SetActive(true);
        MagnetTime = Time.time;
    }
    
    public void OnShowBossHint(bool show)
    {
        GameObject HintBoss = GenericHelper.FindChildByName(transform.gameObject, "HintBoss");
        if (null != HintBoss)
        {
            HintBoss.SetActive(show);
        }
    }
    public void OnShowBossAngry(bool show)
    {
        GameObject BossFrenzy = GenericHelper.FindChildByName(transform.gameObject, "BossFrenzy");
        _bossCrazy = BossFrenzy.GetComponent<Animation>();
        if (null != BossFrenzy)
        {
            // When shown, the frenzy object is activated before the animation plays; when hidden,
            // it is simply deactivated.
            if (show == true)
            {
                BossFrenzy.SetActive(show);
                _bossCrazy.Play();
            }
            BossFrenzy.SetActive(show);
        }
    }

    public void OnShowDestroyHint(GameObject go)
    {
        // Clones the "Destroy" template under the hint root as a marker over go. The marker plays
        // its clip, which has a DestroySpawns event added at its end with the marker as parameter.
        // The marker is then registered in DestroyHintList so Update keeps it over go.
        GameObject DestroyHint = GenericHelper.FindChildByName(transform.gameObject, "DestroyHit");

        if (null != DestroyHint)
        {
            GameObject DestroyHintAsset = GenericHelper.FindChildByName(DestroyHint, "Destroy");

            // Entries whose marker or target has been destroyed are first gathered into the
            // scratch map and removed afterwards.
            if(DestroyHintList.Count != 0)
            {
                DestroyHintRemoveList.Clear();

                foreach (var item in DestroyHintList)
                {
                    if(null == item.Value)
                    {
                        DestroyHintRemoveList.Add(item.Key,item.Value);
                    }
                    if (null == item.Key && !DestroyHintRemoveList.ContainsKey(item.Key))
                    {
                        DestroyHintRemoveList.Add(item.Key, item.Value);
                    }
                }

                if(DestroyHintRemoveList.Count != 0)
                {
                    foreach (var item in DestroyHintRemoveList)
                    {
                        // The C# null test: a destroyed target is still the key to remove.
                        if(null != (object)item.Key)
                        {
                            DestroyHintList.Remove(item.Key);
                        }
                        if (null != item.Value)
                        {
                            DestroyHintList.Remove(item.Value);
                        }
                    }
                }
             
            }
            

            if (null == DestroyHintAsset)
            {
                return;
            }

            GameObject marker = NGUITools.AddChild(DestroyHint, DestroyHintAsset);

            marker.SetActive(true);
            Vector3 vec = Camera.main.WorldToScreenPoint(go.transform.position);
            vec.z = 0f;
            marker.transform.position = UICamera.currentCamera.ScreenToWorldPoint(vec);
            marker.animation.Play("DestroyHit");
            float time = marker.GetComponent<Animation>().GetClip("DestroyHit").length;
            AnimationEvent animationEvent = new AnimationEvent();

            animationEvent.time = time;

            animationEvent.functionName = "DestroySpawns";

            animationEvent.objectReferenceParameter = marker;

            marker.GetComponent<Animation>().GetClip("DestroyHit").AddEvent(animationEvent);

            // Dictionary.Add throws if go already has a marker in the map.
            DestroyHintList.Add(go, marker);
            

        }
    }

    public void OnShowHostageMileage(float value,bool isShow)
    {
        // Shows or hides the hostage bar and sets its fill to value.
        m_sliderEnery.SetActive(isShow);
        m_sliderEnery.GetComponent<UISlider>().value = value;

        
    }

    public void OnShowVehicleHp()
    {
        // The vehicle and role HP bars are swapped so only one shows at a time.
        m_sliderVehicleHp.SetActive(true);
        m_sliderHp.SetActive(false);
    }

    public void OnShowRoleHp()
    {
        m_sliderHp.SetActive(true);
        m_sliderVehicleHp.SetActive(false);
    }
    public void OnShowVehicle()
    {
    }
    private void OnGuideBox(GameObject go)
    {
    }

    [HideInInspector]
    public bool hasDropTreasureIncreased = false;

    [HideInInspector]
    public bool IsStageFail = false;

    [HideInInspector]
    public bool isRebornStatus = false;

    void OnDisable()
    {
    }
}
