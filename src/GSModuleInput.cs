/*
 * Runs the battle HUD's skill buttons and the swipe tutorial steps. One component registers itself
 * as the static instance, and every static guide method reaches the scene through it, so none may
 * run before its Awake. Start caches the skill buttons and shows item counts, and SetBlock1
 * removes or restores each button's Block1 cover. Each guide step opens a PlayerGuideMain prompt,
 * points the arrow sprite and limits player input to one swipe direction. It then installs a
 * handler that ends the step, lifts the limit and reports to GuideManager.OnSlide. axisChg is read
 * by GSModuleScore.HitDetermine to move the aiming sight.
 */
using UnityEngine;
using System;

[AddComponentMenu("UI/GS Module Input")]
public class GSModuleInput : MonoBehaviour {

	/// <summary>
	/// Set in Awake; if several components wake, the last one wins, and the static guide methods
	/// use it without a null check.
	/// </summary>
	public static GSModuleInput instance;
	public GameObject m_frontSightParent;
    /// <summary>
    /// Each skill button needs a child named Block1 (its cover) and, for SetBlock1, fx_skillbutton;
    /// Start also needs a Label1 child under the middle, charge-short and air-attack buttons.
    /// </summary>
    public GameObject buttonSkillLong;
    public GameObject buttonSkillShort;
    public GameObject buttonSkillMiddle;
    public GameObject buttonSkillChargeShort;
    public GameObject buttonSkillAirAttack;
    public GameObject guideBox;
    public GameObject spriteArrowHead;

    public UIButton longSkill = null;
    public UIButton middleSkill = null;
    public UIButton shortSkill = null;
    public UIButton chargeShortSkill = null;
    public UIButton airAttackSkill = null;

    UILabel MiddleSkillLabel;
    UILabel chargeShortSkillLabel;
    UILabel airAttackSkillLabel;

	/// <summary>
	/// Static, so the value outlives this component and is shared by every reader; Start resets
	/// both axes to zero.
	/// </summary>
	static Vector3 s_axisMov = Vector3.zero;

	public static Vector3 axisMove {
		get { return s_axisMov; }
        set { s_axisMov = value; }
	}

	/// <summary>
	/// Sight movement per HitDetermine call: x is multiplied by Screen.width and y by
	/// Screen.height, so x = 0.01 on a 1920-pixel-wide screen moves the sight 19.2 units.
	/// </summary>
	static Vector3 s_axisChg = Vector3.zero;
	public static Vector3 axisChg {
		get { return s_axisChg; }
		set { s_axisChg = value; }
	}

	void Awake() {
		instance = this;
	}

	void Start() {
		s_axisMov = Vector3.zero;
		s_axisChg = Vector3.zero;

        longSkill = buttonSkillLong.GetComponent<UIButton>();
        middleSkill = buttonSkillMiddle.GetComponent<UIButton>();
        shortSkill = buttonSkillShort.GetComponent<UIButton>();
        chargeShortSkill = buttonSkillChargeShort.GetComponent<UIButton>();
        airAttackSkill = buttonSkillAirAttack.GetComponent<UIButton>();


        MiddleSkillLabel = GenericHelper.FindChildWidgetByName<UILabel>(buttonSkillMiddle, "Label1", true);
        chargeShortSkillLabel = GenericHelper.FindChildWidgetByName<UILabel>(buttonSkillChargeShort, "Label1", true);
        airAttackSkillLabel = GenericHelper.FindChildWidgetByName<UILabel>(buttonSkillAirAttack, "Label1", true);
        
        // The counts are written once here; nothing in this class refreshes the labels when an
        // item is used.
        MiddleSkillLabel.text = UserInfoUtil.GetItemNum(SkillDB.SkillEnum.Skill_HandGrenade).ToString();
        chargeShortSkillLabel.text = UserInfoUtil.GetItemNum(SkillDB.SkillEnum.Skill_ChargeShort).ToString();
        airAttackSkillLabel.text = UserInfoUtil.GetItemNum(SkillDB.SkillEnum.Skill_PinpointBomb).ToString();

        m_frontSightParent.SetActive(false);
  	}

    /// <summary>
    /// Uncovers each usable skill button. The three item buttons pass their stock count, so an item
    /// with 0 stays covered, while the long button is passed 100 and is always uncovered.
    /// </summary>
    public void WaitForBlock1()
    {
        SetBlock1(buttonSkillMiddle, UserInfoUtil.GetItemNum(SkillDB.SkillEnum.Skill_HandGrenade));
        SetBlock1(buttonSkillChargeShort, UserInfoUtil.GetItemNum(SkillDB.SkillEnum.Skill_ChargeShort));
        SetBlock1(buttonSkillAirAttack, UserInfoUtil.GetItemNum(SkillDB.SkillEnum.Skill_PinpointBomb));
        SetBlock1(buttonSkillLong, 100);

    }

    /// <summary>
    /// Covers all four buttons at once; it leaves the fx_skillbutton effects and the PlayerSkill
    /// lists untouched.
    /// </summary>
    public void HideButton()
    {
        GenericHelper.FindChildByName(buttonSkillMiddle, "Block1", true).SetActive(true);
        GenericHelper.FindChildByName(buttonSkillChargeShort, "Block1", true).SetActive(true);
        GenericHelper.FindChildByName(buttonSkillAirAttack, "Block1", true).SetActive(true);
        GenericHelper.FindChildByName(buttonSkillLong, "Block1", true).SetActive(true);
    }

    /// <summary>
    /// For an amount of 0 or less the cover is switched on. Otherwise the cover is removed and the
    /// glow effect switched on, and both objects are added to the PlayerSkill.Share lists. The
    /// Contains checks mean that repeated calls, such as from WaitForBlock1, never add the same
    /// object twice.
    /// </summary>
    void SetBlock1(GameObject go, int amount)
    {
        if (amount <= 0)
        {
            GenericHelper.FindChildByName(go, "Block1", true).SetActive(true);
        }
        else
        {
            GameObject obj = GenericHelper.FindChildByName(go, "Block1", true);
            obj.SetActive(false);

            GameObject eff = GenericHelper.FindChildByName(go, "fx_skillbutton", true);
            eff.SetActive(true);

            if (!PlayerSkill.Share.block1List.Contains(obj))
                PlayerSkill.Share.block1List.Add(obj);
            
            if (!PlayerSkill.Share.effectList.Contains(eff))
                PlayerSkill.Share.effectList.Add(eff);
        }
    }

    /// <summary>
    /// Move-left step. It runs whether or not finishGuide is set, and it sets only the arrow's
    /// position, not its rotation.
    /// </summary>
    public static void SetGuideMovingLeft()
    {
        // When InitData returns false, nothing else happens: no arrow is shown and no input limit
        // is installed.
        if (PlayerGuideMain.share.InitData(instance.guideBox.transform, new Transform[] { instance.guideBox.transform }, GuideManager.GuideType.FirstBattleMovingLeft, null, false))
        {
            instance.spriteArrowHead.SetActive(true);
            instance.spriteArrowHead.transform.localPosition = new Vector3(-140.0f, 0, 0);

            // The guide text is placed at x = -180 in every step, whatever direction the arrow
            // points.
            GameObject textObj = GenericHelper.FindChildByName(instance.guideBox, "Texture", true);
            textObj.transform.localPosition = new Vector3(-180.0f, 0.0f, 0.0f);

            // 使遥杆能运行
            ShooterInput.Instance.AcceptInput = true;
            // Clearing before setting drops any direction left over from an earlier step, so only
            // a Left swipe gets through to the handler set next.
            PlayerShoot.instance.GetPlayerInput().ClearExclusiveInput();
            PlayerShoot.instance.GetPlayerInput().SetExclusiveInput(SwipeDir.Left);
            PlayerShoot.instance.GetPlayerInput().OnExclusiveInputRecieved = HandleOnExclusiveRecievedOfMovingLeft;
        }
    }

    /// <summary>
    /// Same flow as the left step, but skipped once the user has finished the guide; the arrow sits
    /// at x = 140, turned 180 degrees.
    /// </summary>
    public static void SetGuideMovingRight()
    {
        if (!GameDataMng.UserInfo.finishGuide)
        {
            if (PlayerGuideMain.share.InitData(instance.guideBox.transform, new Transform[] { instance.guideBox.transform }, GuideManager.GuideType.FirstBattleMovingRight, null, false))
            {
                instance.spriteArrowHead.SetActive(true);
                instance.spriteArrowHead.transform.localPosition = new Vector3(140.0f, 0, 0);
                instance.spriteArrowHead.transform.localRotation = Quaternion.Euler(0, 0, 180);

                GameObject textObj = GenericHelper.FindChildByName(instance.guideBox, "Texture", true);
                textObj.transform.localPosition = new Vector3(-180.0f, 0.0f, 0.0f);

                // 使遥杆能运行
                ShooterInput.Instance.AcceptInput = true;
                PlayerShoot.instance.GetPlayerInput().ClearExclusiveInput();
                PlayerShoot.instance.GetPlayerInput().SetExclusiveInput(SwipeDir.Right);
                PlayerShoot.instance.GetPlayerInput().OnExclusiveInputRecieved = HandleOnExclusiveRecievedOfMovingRight;
            }
        }
    }

    /// <summary>
    /// Jump step: the arrow sits 160 units above the guide box, turned -90 degrees, and only an Up
    /// swipe is accepted.
    /// </summary>
    public static void SetGuideMovingJump()
    {
        if (!GameDataMng.UserInfo.finishGuide)
        {
            if (PlayerGuideMain.share.InitData(instance.guideBox.transform, new Transform[] { instance.guideBox.transform }, GuideManager.GuideType.FirstBattleControlJump, null, false))
            {
                // 使遥杆能运行
                ShooterInput.Instance.AcceptInput = true;

                instance.spriteArrowHead.SetActive(true);
                instance.spriteArrowHead.transform.localPosition = new Vector3(0, 160.0f, 0);
                instance.spriteArrowHead.transform.localRotation = Quaternion.Euler(0, 0, -90);

                GameObject textObj = GenericHelper.FindChildByName(instance.guideBox, "Texture", true);
                textObj.transform.localPosition = new Vector3(-180.0f, 0.0f, 0.0f);

                PlayerShoot.instance.GetPlayerInput().ClearExclusiveInput();
                PlayerShoot.instance.GetPlayerInput().SetExclusiveInput(SwipeDir.Up);
                PlayerShoot.instance.GetPlayerInput().OnExclusiveInputRecieved = HandleOnExclusiveRecievedOfJumping;
            }
        }
    }

    /// <summary>
    /// The prompt is anchored on the long skill button itself; general input is switched off and
    /// only this button's cover is removed, leaving it as the control to press. No swipe handler is
    /// installed, so this method sets up nothing that ends the step.
    /// </summary>
    public static void SetGuideUsingHeavyWeapon()
    {
        if (!GameDataMng.UserInfo.finishGuide)
        {
            if (PlayerGuideMain.share.InitData(instance.buttonSkillLong.transform, new Transform[] { instance.buttonSkillLong.transform }, GuideManager.GuideType.FirstUseHeavyWeapon, null, false))
            {
                // 使技能长按按钮不能运行
                ShooterInput.Instance.AcceptInput = false;

                GenericHelper.FindChildByName(instance.buttonSkillLong, "Block1", true).SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same pattern as the heavy weapon step, applied to the air attack button.
    /// </summary>
    public static void SetGuideUsingItem()
    {
        if (!GameDataMng.UserInfo.finishGuide)
        {
            if (PlayerGuideMain.share.InitData(instance.buttonSkillAirAttack.transform, new Transform[] { instance.buttonSkillAirAttack.transform }, GuideManager.GuideType.FirstUseItem, null, false))
            {
                // 使技能长按按钮不能运行
                ShooterInput.Instance.AcceptInput = false;

                GenericHelper.FindChildByName(instance.buttonSkillAirAttack, "Block1", true).SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ends the move-left step: input is switched off again, the arrow hidden, GuideManager told of
    /// the slide, and the swipe limit lifted. The swipe argument is unused.
    /// </summary>
    private static void HandleOnExclusiveRecievedOfMovingLeft(SwipeDir input)
    {
        ShooterInput.Instance.AcceptInput = false;
        instance.spriteArrowHead.SetActive(false);

        GuideManager.Share.OnSlide(GuideManager.GuideType.FirstBattleMovingLeft);    // 指引管理类里的检查 
        
        SetGameContinue();
    }

    private static void HandleOnExclusiveRecievedOfMovingRight(SwipeDir input)
    {
        ShooterInput.Instance.AcceptInput = false;
        instance.spriteArrowHead.SetActive(false);

        GuideManager.Share.OnSlide(GuideManager.GuideType.FirstBattleMovingRight);    // 指引管理类里的检查 
        
        SetGameContinue();
    }

    /// <summary>
    /// Unlike the two move handlers, the jump handler leaves input switched on afterwards.
    /// </summary>
    private static void HandleOnExclusiveRecievedOfJumping(SwipeDir input)
    {
        ShooterInput.Instance.AcceptInput = true;
        instance.spriteArrowHead.SetActive(false);
       
        GuideManager.Share.OnSlide(GuideManager.GuideType.FirstBattleControlJump);    // 指引管理类里的检查 
        
        SetGameContinue();
    }

    private static void SetGameContinue()
    {
        PlayerShoot.instance.GetPlayerInput().ClearExclusiveInput();
    }

    /// <summary>
    /// Variant whose guide type is passed in. It raises GameRuntimeData.isGuidingFromPause until
    /// the swipe arrives and has no finishGuide check.
    /// </summary>
    public static void SetGuideMovingLeft(GuideManager.GuideType type)
    {
        if (PlayerGuideMain.share.InitData(instance.guideBox.transform, new Transform[] { instance.guideBox.transform }, type, null, false))
        {
			GameRuntimeData.isGuidingFromPause = true;
			instance.spriteArrowHead.SetActive(true);
            instance.spriteArrowHead.transform.localPosition = new Vector3(-140, 0, 0);
            instance.spriteArrowHead.transform.localRotation = Quaternion.Euler(0, 0, 0);

            GameObject textObj = GenericHelper.FindChildByName(instance.guideBox, "Texture", true);
            textObj.transform.localPosition = new Vector3(-180.0f, 0.0f, 0.0f);

				PlayerShoot.instance.GetPlayerInput().SetExclusiveInput(SwipeDir.Left);
				// The lambda captures type, so the shared handler knows which step to report; the
				// received direction t is ignored and Left is always passed.
				PlayerShoot.instance.GetPlayerInput().OnExclusiveInputRecieved = ((SwipeDir t) =>
					{
						HandleOnExclusiveRecieved(SwipeDir.Left, type);
					});
        }
    }

    public static void SetGuideMovingRight(GuideManager.GuideType type)
    {
        if (PlayerGuideMain.share.InitData(instance.guideBox.transform, new Transform[] { instance.guideBox.transform }, type, null, false))
        {
			GameRuntimeData.isGuidingFromPause = true;
			instance.spriteArrowHead.SetActive(true);
            instance.spriteArrowHead.transform.localPosition = new Vector3(140, 0, 0);
            instance.spriteArrowHead.transform.localRotation = Quaternion.Euler(0, 0, 180);

            GameObject textObj = GenericHelper.FindChildByName(instance.guideBox, "Texture", true);
            textObj.transform.localPosition = new Vector3(-180.0f, 0.0f, 0.0f);

				PlayerShoot.instance.GetPlayerInput().SetExclusiveInput(SwipeDir.Right);
				PlayerShoot.instance.GetPlayerInput().OnExclusiveInputRecieved = ((SwipeDir t) =>
					{
						HandleOnExclusiveRecieved(SwipeDir.Right, type);
					});
        }
    }

    public static void SetGuideMovingJump(GuideManager.GuideType type)
    {
        if (PlayerGuideMain.share.InitData(instance.guideBox.transform, new Transform[] { instance.guideBox.transform }, type, null, false))
        {
			GameRuntimeData.isGuidingFromPause = true;
			instance.spriteArrowHead.SetActive(true);
            instance.spriteArrowHead.transform.localPosition = new Vector3(0, 160, 0);
            instance.spriteArrowHead.transform.localRotation = Quaternion.Euler(0, 0, -90);

            GameObject textObj = GenericHelper.FindChildByName(instance.guideBox, "Texture", true);
            textObj.transform.localPosition = new Vector3(-180.0f, 0.0f, 0.0f);

				PlayerShoot.instance.GetPlayerInput().SetExclusiveInput(SwipeDir.Up);
				PlayerShoot.instance.GetPlayerInput().OnExclusiveInputRecieved = ((SwipeDir t) =>
					{
						HandleOnExclusiveRecieved(SwipeDir.Up, type);
					});
        }
    }

    /// <summary>
    /// Slide step: the arrow uses the jump position (0, 160) but is turned 90 degrees, and only a
    /// Down swipe is accepted.
    /// </summary>
    public static void SetGuideMovingSlide(GuideManager.GuideType type)
    {
        if (PlayerGuideMain.share.InitData(instance.guideBox.transform, new Transform[] { instance.guideBox.transform }, type, null, false))
        {
			GameRuntimeData.isGuidingFromPause = true;
			instance.spriteArrowHead.SetActive(true);
            instance.spriteArrowHead.transform.localPosition = new Vector3(0, 160, 0);
            instance.spriteArrowHead.transform.localRotation = Quaternion.Euler(0, 0, 90);

            GameObject textObj = GenericHelper.FindChildByName(instance.guideBox, "Texture", true);
            textObj.transform.localPosition = new Vector3(-180.0f, 0.0f, 0.0f);

				PlayerShoot.instance.GetPlayerInput().SetExclusiveInput(SwipeDir.Down);
				PlayerShoot.instance.GetPlayerInput().OnExclusiveInputRecieved = ((SwipeDir t) =>
				{
					HandleOnExclusiveRecieved(SwipeDir.Down, type);
				});
        }
    }

    /// <summary>
    /// Shared end of every type-driven step. Time.timeScale is forced back to 1 and the swipe limit
    /// removed. Input then stays on only for FirstBattleControlJump and is switched off for every
    /// other type. The pause flag is dropped before GuideManager.OnSlide runs, so OnSlide sees the
    /// restored state.
    /// </summary>
    private static void HandleOnExclusiveRecieved(SwipeDir input, GuideManager.GuideType type)
    {
        instance.spriteArrowHead.SetActive(false);

        Time.timeScale = 1.0f;
		PlayerShoot.instance.GetPlayerInput().ClearExclusiveInput();

        if (type == GuideManager.GuideType.FirstBattleControlJump)
        {
            ShooterInput.Instance.AcceptInput = true;
        }
        else
        {
            ShooterInput.Instance.AcceptInput = false;
        }
		GameRuntimeData.isGuidingFromPause = false;
        GuideManager.Share.OnSlide(type);   // 指引管理类里的检查 
    }
}
