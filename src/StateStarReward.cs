/*
 * Shows the star-reward list and the player's star total. Start clones ItemTemplate under Grid
 * once per starRewardInfo entry and lets each RewardInfo initialise itself, then wires the back
 * button and sums the stars.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StateStarReward : SceneState
{
    private GameObject buttonReturn;

    void Start()
    {
        GameObject grid = gameObject.FindChildByName("Grid");
        GameObject template = gameObject.FindChildByName("ItemTemplate");

        GameObject anchorScale = gameObject.FindChildByName("AnchorScale");
        anchorScale.IpadScale();

        foreach (KeyValuePair<int, StarRewardInfo> pair in GameDataMng.UserInfo.starRewardInfo)
        {
            GameObject target = NGUITools.AddChild(grid, template);
            RewardInfo info = target.GetComponent<RewardInfo>();
            info.init(pair.Value);

            target.SetActive(true);
        }

        // Asks UIGrid to lay out the new clones, which appear in the dictionary's enumeration
        // order.
        grid.GetComponent<UIGrid>().repositionNow = true;

        buttonReturn = gameObject.FindChildByName("BtnBack");
        UIEventListener.Get(buttonReturn).onClick = (ps) =>
            {
                ReturnToStage();
            };

        // Counts the stars of consecutive stages from ID 1 and stops at the first with locked 0.
        // Example: stages 1 to 3 have locked 1 with 3, 2 and 1 stars, and stage 4 has locked 0, so
        // the total shown is 6.
        int starNumber = 0;

        int stageFiniteCount = GameDataMng.GameInfo.StageFiniteConfigs.Count;

        for (int i = 0; i < stageFiniteCount; i++)
        {
            StageMissionInfo stageMissionInfo = UserInfoUtil.GetStageMissionInfo(i + 1);

            if (stageMissionInfo.locked == 0)
            {
                break;
            }

            starNumber += stageMissionInfo.star;
        }

        GameObject _starNumber = gameObject.FindChildByName("StarNumber");
        UILabel starNumberLabel = _starNumber.GetComponent<UILabel>();
        starNumberLabel.text = String.Format("星星数 : " + starNumber);
    }

    private void ReturnToStage()
    {
        // Returns to the previous state for Shop, HomePage or CharacterUp; otherwise it opens the
        // challenge state.
        var lastState = UIStateManager.share.mStateLast.name;

        if (lastState.Contains("Shop") || lastState.Contains("HomePage")
            || lastState.Contains("CharacterUp"))
        {
            UIStateManager.share.ToStateLast();
        }
        else
        {
            UIStateManager.share.ToStateChallenge();
        }
    }
}
