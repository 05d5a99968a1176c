using System;
using Sirius.Protocol;
using UnityEngine;

/// <summary>
/// Rank screen: one UIRankItem row a leaderboard with the player's rank and best score there
/// (UserInfo.GetRank); the player's own rows are marked.
/// </summary>
public class StateRank : SceneState
{
    void Start()
    {
        GameObject buttonReturn = GenericHelper.FindChildByName(gameObject, "Button - Return", true);
        UIEventListener.Get(buttonReturn).onClick = OnReturn;

        GameObject grid = GenericHelper.FindChildByName(gameObject, "Grid", true);
        GameObject template = GenericHelper.FindChildByName(grid, "Template_Item", true);
        foreach (Leaderboard board in Enum.GetValues(typeof(Leaderboard)))
        {
            SRankItem rank = GameDataMng.UserInfo.GetRank(board);

            GameObject item = NGUITools.AddChild(grid, template);
            item.SetActive(true);
            UIRankItem rankItem = item.AddComponent<UIRankItem>();
            rankItem.Init(rank);
            rankItem.SetChooseCurrent(rank.Uid == GameDataMng.UserInfo.SUserId);
        }
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    void OnReturn(GameObject go)
    {
        UIStateManager.share.ToStateLast();
    }
}
