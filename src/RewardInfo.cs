/*
 * Fills one star-reward row. It finds its child widgets, shows the reward's sprite, name, amount
 * and star target, and totals the player's stars to set up the claim button. The button is
 * disabled below the target or after a claim; otherwise a click runs GetReward, which marks the
 * reward claimed, grants it according to its rewardID range, saves, and moves the UI to the
 * star-draw state once the save callback runs.
 */
using UnityEngine;

public class RewardInfo : MonoBehaviour
{
    private UISprite picture;
    private UILabel rewardContent;
    private UILabel condition;
    private GameObject btnReward;
    private StarRewardInfo info;
    int starNumberFinite = 0;
    
    // Use this for initialization
    void Start()
    {
        // The lookups assume each named child exists with the right component. init calls this
        // method directly so the references are ready before Unity's own Start runs.
        picture = GenericHelper.FindChildByName(gameObject, "Picture", true).GetComponent<UISprite>();
        rewardContent = GenericHelper.FindChildByName(gameObject, "RewardContent", true).GetComponent<UILabel>();
        condition = GenericHelper.FindChildByName(gameObject, "Condition", true).GetComponent<UILabel>();
        btnReward = GenericHelper.FindChildByName(gameObject, "ButtonReward", true);
    }

    public void init(StarRewardInfo rewardInfo)
    {
        Start();
        info = rewardInfo;
        picture.spriteName = info.GetSpriteName();
        rewardContent.text = string.Format("{0}X{1}", info.GetName(), info.GetRewardAmount());
        condition.text = string.Format("累计{0}个", info.GetTarget());

        int count = GameDataMng.GameInfo.StageFiniteConfigs.Count;
        // Stars are summed from stage 1 upward and stop at the first stage whose locked field is
        // 0. For example, stages with 3 and 2 stars followed by a stage with locked 0 give a total
        // of 5.
        for (int i = 0; i < count; i++)
        {
            StageMissionInfo m = UserInfoUtil.GetStageMissionInfo(i + 1);
            if (m.locked == 0){
                break;
            }
            starNumberFinite += m.star;
        }

        if (starNumberFinite < info.GetTarget())
        {
            btnReward.GetComponent<UILabel>().text = "未能领取";
            btnReward.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            if (info.drawReward)
            {
                btnReward.GetComponent<UILabel>().text = "已领取";
                btnReward.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                btnReward.GetComponent<UILabel>().text = "领取";
                btnReward.GetComponent<BoxCollider>().enabled = true;
                UIEventListener.Get(btnReward).onClick = delegate(GameObject go)
                {
                    GetReward();
                };
            }
        }

    }

    void GetReward()
    {
        if (starNumberFinite >= info.GetTarget() && !info.drawReward)
        {
            // The reward is marked complete before granting, and the star and claimed checks
            // repeat in case the handler fires again before the screen changes.
            info.Complete(true);
            int type = info.rewardID;
            GameRuntimeData.starReward = info;

            // The ID range picks the kind of reward. For example, 1002 adds role 2 and sets
            // costume key 3000, and 3005 unlocks skate 5 at level 1. Any other ID of 1000 or more,
            // such as 2007, adds weapon 7.
            if (type < 1000)
            {
                if (type == (int)ItemTypeEnum.ITEMSTYPE_DIAMOND)
                {
                    TalkingDataHelper.OnReward(info.GetRewardAmount(), "闯关星星奖励");
                }
                UserInfoUtil.AddItem(type, info.GetRewardAmount());
            }
            else if (type >= 1000 && type < 2000)
            {
                int roleId = type % 1000;
                RoleInfo roleInfo = UserInfoUtil.GetOneRoleInfo(roleId);
                UserInfoUtil.AddCharacter(roleInfo);
                roleInfo.AddOneLevel();
                GameDataMng.UserInfo.costumeList[(roleId + 1) * 1000] = true;
            }
            else if (type >= 3000 && type < 4000)
            {
                int skateId = type % 1000;
                GameDataMng.UserInfo.SkateInfos[skateId].isUnlock = true;
                GameDataMng.UserInfo.SkateInfos[skateId].level = 1;
            }
            else
            {
                int weaponId = type % 1000;
                UserInfoUtil.AddWeapon(WeaponInfo.Create(weaponId));
            }
            // ShowCommon runs as soon as Save returns, while the move to the star-draw state waits
            // for Save's callback.
            UserInfoUtil.Save(() =>
            {
                UIStateManager.share.ToStateDrawStar();
            });
            UIStateManager.share.ShowCommon(true);
        }
    }
}
