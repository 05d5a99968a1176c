using System.Collections.Generic;

/// <summary>
/// Tutorial progress. The steps run in the order of GuideType, which is the order PlayerGuideMain
/// handles them; a step is due when it is the first one not yet finished. Finished steps are
/// recorded in UserInfo.guideInfo and saved.
/// </summary>
public class GuideManager
{
    public enum GuideType
    {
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
        FirstReturnMainMenu,
        FirstEnterWeaponShop,
        FirstSelectMP5,
        FirstBuyMP5,
        FirstUpgradeWeapon,
        FirstEquipWeapon,
        SecondReturnMainMenu,
        SecondBattlePrepareFight,
        SecondBattleBuyItems,
        SecondBattleStartFight,
        ThirdReturnMainMenu,
        FirstChangeRole,
        FirstBuyRole,
        FirstSelectRole,
        FirstEnterRoleShop,
        FirstUpgradeRole,
        FourthReturnMainMenu,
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

    /// <summary>True while a step's hint is showing; set by PlayerGuideMain, cleared when the step finishes.</summary>
    public bool IsGuiding;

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
    }

    /// <summary>
    /// The swipe a battle step asked for was made: the step ends, the run resumes.
    /// </summary>
    public void OnSlide(GuideType type)
    {
        PlayerGuideMain.share.DestroyNewPlayerGuide((int)type);
    }
}
