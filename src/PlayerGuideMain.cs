/*
 * Runs one step of the new-player tutorial at a time. InitData asks GuideManager whether a step
 * should run, builds a separate GameObject carrying a PlayerGuide component if needed, and
 * SetNewPlayerData gives that component the prompt text and a fixed layout for the requested step.
 * Some steps also freeze game time and pause the current weapon's audio. DestroyNewPlayerGuide
 * ends the step: it restores time, runs the stored callback once, reports completion to
 * GuideManager, clears the shared instance so the next access to share builds a fresh one, and
 * destroys both GameObjects.
 */
using UnityEngine;
using System;


public class PlayerGuideMain : MonoBehaviour
{
    /// <summary>
    /// The PlayerGuide component that renders the step. Only createPlayerGuidePre sets it and
    /// DestroyNewPlayerGuide clears it, so it is null before the first successful InitData and
    /// after teardown.
    /// </summary>
    private PlayerGuide guide;
    /// <summary>
    /// Holds the PlayerGuide component and is kept apart from this component's own GameObject; both
    /// are destroyed together at teardown.
    /// </summary>
    protected GameObject newPlayerGuideObj;
    /// <summary>
    /// Parent transform from the latest InitData call, passed unchanged to every GuidePlayerStep
    /// call.
    /// </summary>
    private Transform mParent;
    /// <summary>
    /// Target transforms from the latest InitData call, handed as a whole to GuidePlayerStep; this
    /// class never indexes them.
    /// </summary>
    private Transform[] mEventTF;
    /// <summary>
    /// Completion callback of the current step. DestroyNewPlayerGuide takes it and nulls it before
    /// invoking it, so it runs at most once per step.
    /// </summary>
    private Action mDestoryAction;
    /// <summary>
    /// True while the current step has set Time.timeScale to 0; DestroyNewPlayerGuide checks it to
    /// decide whether to set time back to 1.
    /// </summary>
    bool GameIsPause = false;
	
	/// <summary>
	/// 返回Guide脚本
	/// </summary>
	public PlayerGuide getGuide{
		// Returns null until InitData has created the guide object, and again after
		// DestroyNewPlayerGuide.
		get { return guide; }
	}
	
	/// <summary>
	/// 获得共享实例对象
	/// </summary>
    protected static PlayerGuideMain mShare = null;
	/// <summary>
	/// Creates a GameObject named UserGuide with this component when no instance is registered.
	/// Unity runs Awake during AddComponent, so Awake and the assignment here store the same
	/// component.
	/// </summary>
	public static PlayerGuideMain share
    {
        get
        {
            // mShare is null at startup and again after DestroyNewPlayerGuide clears it, so a
            // torn-down instance is never returned here.
            if (mShare == null)
            {
                GameObject go = new GameObject();
                mShare = go.AddComponent<PlayerGuideMain>();
                go.name = "UserGuide";
            }

            return mShare;
        }
    }
	
	/// <summary>
	/// Any instance that wakes, including one placed in a scene, replaces the registered shared
	/// instance.
	/// </summary>
	void Awake(){
		mShare = this;
	}

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="eventTF"></param>
    /// <param name="type"></param>
    public bool InitData(Transform parent, Transform[] eventTF, GuideManager.GuideType type, Action callback = null,bool destroySelf = false)
    {
        // Returns true only when the player has not finished the tutorial and GuideManager accepts
        // this step type. On false nothing is shown and the callback is never stored.
        mParent = parent;
        mEventTF = eventTF;
        // Once finishGuide is set, every step is refused here before GuideManager is consulted.
        if (!GameDataMng.UserInfo.finishGuide)
        {
            if (GuideManager.Share.CheckGuide(type))
            {  
                // Reuses the guide object if this instance already built one, so repeated InitData
                // calls on the same instance draw into the same PlayerGuide.
                if(newPlayerGuideObj == null)
                     createPlayerGuidePre();

                // The wrapper runs the caller's callback first and then, when destroySelf is set,
                // tears the guide down. The wrapper, not the raw callback, is what
                // DestroyNewPlayerGuide later invokes.
                if (newPlayerGuideObj != null)
                    SetNewPlayerData(type, () =>
                        {
                            if (callback != null)
                                callback();
                            if (destroySelf)
                                DestroyNewPlayerGuide((int)type);
                        });
                // True is also returned for end_guide or an unmatched type, because
                // SetNewPlayerData then simply shows nothing.
                return true;
            }
           
        }
        return false;
    }
	
	/// <summary>
    /// 设置新手引导的数据显示
    /// </summary>
    /// <param name="type"></param>
    /// <param name="callback"></param>
    private void SetNewPlayerData( GuideManager.GuideType type,Action callback = null)
    {
        // The step id is stored on the PlayerGuide before the step is drawn.
        guide.id = (int)type;
        mDestoryAction = callback;
        // Stays true for each listed step. end_guide and any unmatched type clear it, so no prompt
        // is drawn and IsGuiding is left unchanged.
        bool isGuiding = true;

        // Every case passes the same parent and targets, its own prompt text, and six fixed
        // vectors plus false and 0 straight to GuidePlayerStep, which gives them their meaning.
        // The eight swipe, jump, heavy-weapon, item and skill steps set GameIsPause true; all the
        // others set it false.
        switch (type)
        {
            case GuideManager.GuideType.FirstBattlePrepareFight:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n开始闯关", mParent,
                                   mEventTF, new Vector3(0f, -30, 0), new Vector3(0, 0, 0), new Vector3(0, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstBattleChoose:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n选择关卡", mParent,
                                   mEventTF, new Vector3(56, -23, 0), new Vector3(0, 0, 0), new Vector3(-71, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstCheckMission:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "这里可以\n查看任务", mParent,
                                   mEventTF, new Vector3(-330, -40, 0), new Vector3(0, 0, 0), new Vector3(0, 185, 0), new Vector3(1f, 1f, 0), new Vector3(-360, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstBattleBuyItems:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n购买道具", mParent,
                                   mEventTF, new Vector3(0, -40, 0), new Vector3(0, 0, 0), new Vector3(0, 150, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstBattleStartFight:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n开始战斗", mParent,
                                   mEventTF, new Vector3(0, -40, 0), new Vector3(0, 0, 0), new Vector3(0, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;   
            // The two swipe steps, the jump step, the heavy-weapon step and the item step pass 5
            // rather than 2.5 as the x of the sixth vector; the three skill steps keep 2.5.
            case GuideManager.GuideType.FirstBattleMovingLeft:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "向左滑动", mParent,
                                   mEventTF, new Vector3(-230, -40, 0), new Vector3(0, 0, 0), new Vector3(230, 285, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(5, 2.5f, 0), false, 0);
                GameIsPause=true;
                break;
            case GuideManager.GuideType.FirstBattleMovingRight:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "向右滑动", mParent,
                                   mEventTF, new Vector3(320, -40, 0), new Vector3(0, 0, 0), new Vector3(-320, 285, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(5, 2.5f, 0), false, 0);
                GameIsPause=true;
                break;
            case GuideManager.GuideType.FirstBattleControlJump:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "向上滑动", mParent,
                                   mEventTF, new Vector3(48, 250, 0), new Vector3(0, 0, 0), new Vector3(-50, -380, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(5, 2.5f, 0), false, 0);
                GameIsPause=true;
                break;
            case GuideManager.GuideType.FirstUseHeavyWeapon:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n使用重武器", mParent,
                                   mEventTF, new Vector3(60, -45, 0), new Vector3(0, 0, 0), new Vector3(-62, 203, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(5, 2.5f, 0), false, 0);
                GameIsPause=true;
                break;
            case GuideManager.GuideType.FirstUseItem:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n使用道具", mParent,
                                   mEventTF, new Vector3(60, -45, 0), new Vector3(0, 0, 0), new Vector3(-62, 203, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(5, 2.5f, 0), false, 0);
                GameIsPause=true;
                break;
            case GuideManager.GuideType.FirstReturnMainMenu:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n返回主界面", mParent,
                                   mEventTF, new Vector3(60, -40, 0), new Vector3(0, 0, 0), new Vector3(-80, -120, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstEnterWeaponShop:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n武器商城", mParent,
                                   mEventTF, new Vector3(60, -40, 0), new Vector3(0, 0, 0), new Vector3(-75, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstSelectMP5:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n选择MP5", mParent,
                                   mEventTF, new Vector3(183, -57, 0), new Vector3(0, 0, 0), new Vector3(-60, 185, 0), new Vector3(1f, 1f, 0), new Vector3(130, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstBuyMP5:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n购买MP5", mParent,
                                   mEventTF, new Vector3(44, -54, 0), new Vector3(0, 0, 0), new Vector3(-50, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstUpgradeWeapon:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n升级MP5", mParent,
                                   mEventTF, new Vector3(44, -54, 0), new Vector3(0, 0, 0), new Vector3(-50, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstEquipWeapon:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n装备MP5", mParent,
                                   mEventTF, new Vector3(56, -50, 0), new Vector3(0, 0, 0), new Vector3(-75, 152, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.SecondReturnMainMenu:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n返回主界面", mParent,
                                   mEventTF, new Vector3(56, -50, 0), new Vector3(0, 0, 0), new Vector3(-80, 200, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.SecondBattlePrepareFight:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n准备战斗", mParent,
                                   mEventTF, new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(0, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.SecondBattleBuyItems:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n购买道具", mParent,
                                   mEventTF, new Vector3(42, -60, 0), new Vector3(0, 0, 0), new Vector3(0, -117, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.SecondBattleStartFight:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n开始战斗", mParent,
                                   mEventTF, new Vector3(51, -45, 0), new Vector3(0, 0, 0), new Vector3(-55, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.ThirdReturnMainMenu:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n返回主界面", mParent,
                                   mEventTF, new Vector3(50, -42, 0), new Vector3(0, 0, 0), new Vector3(-66, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstChangeRole:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n切换角色", mParent,
                                   mEventTF, new Vector3(-74, 49, 0), new Vector3(0, 0, 0), new Vector3(-90, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstBuyRole:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n购买角色", mParent,
                                   mEventTF, new Vector3(41, -47, 0), new Vector3(0, 0, 0), new Vector3(-52, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstSelectRole:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n选择该角色", mParent,
                                   mEventTF, new Vector3(41, -47, 0), new Vector3(0, 0, 0), new Vector3(-52, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstEnterRoleShop:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n进入角色页面", mParent,
                                   mEventTF, new Vector3(59, -37, 0), new Vector3(0, 0, 0), new Vector3(-27, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstUpgradeRole:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n升级角色", mParent,
                                   mEventTF, new Vector3(26, -52, 0), new Vector3(0, 0, 0), new Vector3(-41, 170, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FourthReturnMainMenu:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "点击这里\n结束教学", mParent,
                                   mEventTF, new Vector3(60, -50, 0), new Vector3(0, 0, 0), new Vector3(-31, 200, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause=false;
                break;
            case GuideManager.GuideType.FirstBattleShortSkill:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                  "遇到近身敌人点击\n斩杀技能解决他", mParent,
                                  mEventTF, new Vector3(0, -40, 0), new Vector3(0, 0, 0), new Vector3(0, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause = true;
                break;
            case GuideManager.GuideType.FirstBattleMiddleSkill:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                   "遇到成群敌人时投放\n手榴弹轰的一声炸飞他们", mParent,
                                   mEventTF, new Vector3(0, -40, 0), new Vector3(0, 0, 0), new Vector3(0, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause = true;
                break;
            case GuideManager.GuideType.FirstBattleLongSkill:
                guide.GuidePlayerStep(type, newPlayerGuideObj,
                                  "当狂暴技能亮起时就\n使用它吧，横扫一切敌人", mParent,
                                  mEventTF, new Vector3(0, -40, 0), new Vector3(0, 0, 0), new Vector3(0, 185, 0), new Vector3(1f, 1f, 0), new Vector3(0, 0, 0), new Vector3(2.5f, 2.5f, 0), false, 0);
                GameIsPause = true;
                break;
            // Neither of these branches assigns GameIsPause, so the pause test below sees whatever
            // value the previous step left on this instance.
            case GuideManager.GuideType.end_guide:
                isGuiding = false;
                break;
            default:
                isGuiding = false;
                break;
        }

        // IsGuiding is only raised here; this class never sets it back to false.
        if (isGuiding)
            GuideManager.Share.IsGuiding = true;
        // A time scale of 0 stops scaled time for the whole game until DestroyNewPlayerGuide sets
        // it back to 1. The weapon chain is not null-checked, so a pausing step needs
        // Arsenal.instance to have a current weapon that carries a Weapon component.
        if (GameIsPause)
        {
            Time.timeScale = 0f;
            Arsenal.instance.GetCurrentWeapon().GetComponent<Weapon>().PauseAudio();
        }
    }
	
	/// <summary>
    /// 创建新手引导Prefab
    /// </summary>
    private void createPlayerGuidePre()
    {
        // Created as a new root GameObject, not under mParent; mParent reaches the PlayerGuide
        // only through GuidePlayerStep.
        this.newPlayerGuideObj = new GameObject();
        this.newPlayerGuideObj.name = "PlayerGuideMain";
        // This is the only place guide is assigned, and SetNewPlayerData relies on it having run.
        this.guide = this.newPlayerGuideObj.AddComponent<PlayerGuide>();
    }
    
    /// <summary>
    /// 销毁新手引导 
    /// </summary>
    /// <param name="id"></param>
    public void DestroyNewPlayerGuide(int id)
    {
        // Time is set to exactly 1, not to whatever scale was in effect before the pause.
        if (GameIsPause == true)
        {
            GameIsPause = false;
            Time.timeScale = 1f;
        }
        // Taken first: with destroySelf the callback ends the step itself, which must not run it
        // again or record the step twice.
        Action destoryAction = mDestoryAction;
        mDestoryAction = null;
        if (destoryAction != null)
           destoryAction();
            
        // After the first pass guide is null, so a nested or repeated call skips
        // OnCheckGuideFinish and OnLeave. With destroySelf, the callback's own inner
        // DestroyNewPlayerGuide reports the step, and the outer call then skips this block.
        if (this.guide != null)
        {
            GuideManager.Share.OnCheckGuideFinish(id);
            this.guide.OnLeave();
            this.guide = null;
        }
        // The shared instance is cleared whichever component it points at, so the next share
        // access builds a new one.
        if (mShare != null)
        {
            mShare = null;
        }
        if (null != this.newPlayerGuideObj)
        {
            // Unity defers Destroy to the end of the frame, so both objects still exist for the
            // rest of this frame.
            GameObject.Destroy(this.newPlayerGuideObj);
        }
        GameObject.Destroy(this.gameObject);
    }

    public void OnLeave()
    { 
        
    }

    /// <summary>
    /// Tells callers whether the active step has frozen time. It reads false again once
    /// DestroyNewPlayerGuide has run.
    /// </summary>
    public bool GetGamePause()
    {
        return GameIsPause;
    }
}
