using System.Collections.Generic;
using pPool;

/// <summary>
/// Tutorial progress. The steps run in the order of GuideType, the order the screens meet them: the
/// home page asks for several steps at once and shows only the one that is due, the first one not
/// yet finished. Finished steps are recorded in UserInfo.guideInfo and saved.
/// </summary>
public class GuideManager
{
    public enum GuideType
    {
        // The first run: from the home page through the campaign's first stage into the run.
        FirstBattlePrepareFight,
        FirstBattleChoose,
        FirstCheckMission,
        FirstBattleBuyItems,
        FirstBattleStartFight,
        FirstBattleMovingLeft,
        FirstBattleMovingRight,
        FirstBattleControlJump,
        FirstUseHeavyWeapon,
        FirstUseItem,
        // The weapon shop, on the home page after either end of the first run.
        FirstEnterWeaponShop,
        FirstSelectMP5,
        FirstBuyMP5,
        FirstUpgradeWeapon,
        FirstEquipWeapon,
        SecondReturnMainMenu,
        // An endless run.
        SecondBattlePrepareFight,
        SecondBattleBuyItems,
        SecondBattleStartFight,
        // The roles.
        FirstChangeRole,
        FirstBuyRole,
        FirstEnterRoleShop,
        FirstUpgradeRole,
        FourthReturnMainMenu,
        // Steps that no screen shows come last, so they never hold the others up; so does the campaign
        // screen's return, which a first run lost on the endless results never passes.
        FirstReturnMainMenu,
        ThirdReturnMainMenu,
        FirstSelectRole,
        FirstBattleShortSkill,
        FirstBattleMiddleSkill,
        FirstBattleLongSkill,
        end_guide
    }

    static GuideManager mShare;

    public static GuideManager Share
    {
        get
        {
            if (mShare == null)
            {
                mShare = new GuideManager();
            }
            return mShare;
        }
    }

    /// <summary>True while a step's hint is showing; the home page reads it as GameRuntimeData.isGuide.</summary>
    public bool IsGuiding
    {
        get { return GameRuntimeData.isGuide; }
        set { GameRuntimeData.isGuide = value; }
    }

    public bool CheckGuide(GuideType type)
    {
        for (GuideType step = 0; step < type; step++)
        {
            if (!IsFinished(step))
            {
                return false;
            }
        }
        return !IsFinished(type);
    }

    bool IsFinished(GuideType type)
    {
        Guide guide;
        return GameDataMng.UserInfo.guideInfo.TryGetValue((int)type, out guide) && guide.success > 0;
    }

    public void OnCheckGuideFinish(int guideId)
    {
        Dictionary<int, Guide> guideInfo = GameDataMng.UserInfo.guideInfo;
        if (!guideInfo.ContainsKey(guideId))
        {
            guideInfo.Add(guideId, new Guide() { id = guideId });
        }
        guideInfo[guideId].success++;
        IsGuiding = false;
        UserInfoUtil.Save();

        // The run's steps follow one another: the next comes a second after one is done, once
        // the player has made the move.
        if (guideId >= (int)GuideType.FirstBattleMovingLeft && guideId < (int)GuideType.FirstUseItem)
        {
            GSModuleInput.instance.StartCoroutine(pTween.Wait(1f, t => ShowBattleStep((GuideType)(guideId + 1))));
        }
    }

    void ShowBattleStep(GuideType type)
    {
        switch (type)
        {
            case GuideType.FirstBattleMovingRight:
                GSModuleInput.SetGuideMovingRight();
                break;
            case GuideType.FirstBattleControlJump:
                GSModuleInput.SetGuideMovingJump();
                break;
            case GuideType.FirstUseHeavyWeapon:
                GSModuleInput.SetGuideUsingHeavyWeapon();
                break;
            case GuideType.FirstUseItem:
                GSModuleInput.SetGuideUsingItem();
                break;
        }
    }

    /// <summary>
    /// The swipe a battle step asked for was made: the step ends, the run resumes.
    /// </summary>
    public void OnSlide(GuideType type)
    {
        PlayerGuideMain.share.DestroyNewPlayerGuide((int)type);
    }
}
