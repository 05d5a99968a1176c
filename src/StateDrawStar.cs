using UnityEngine;

/// <summary>
/// Shows the star reward just claimed (GameRuntimeData.starReward), then goes back to the list.
/// </summary>
public class StateDrawStar : SceneState
{
    void Start()
    {
        StarRewardInfo info = GameRuntimeData.starReward;

        GameObject picture = GenericHelper.FindChildByName(gameObject, "Picture", true);
        GameObject rewardContent = GenericHelper.FindChildByName(gameObject, "RewardContent", true);
        picture.GetComponent<UISprite>().spriteName = info.GetSpriteName();
        // Same text as the reward's row in the star reward list.
        rewardContent.GetComponent<UILabel>().text = string.Format("{0}X{1}", info.GetName(), info.GetRewardAmount());

        GameObject buttonReturn = GenericHelper.FindChildByName(gameObject, "Button - Return", true);
        UIEventListener.Get(buttonReturn).onClick = OnReturn;
    }

    void OnReturn(GameObject go)
    {
        UIStateManager.share.ToStateLast();
    }
}
