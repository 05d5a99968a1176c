using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward popup: Create puts the "Panel - RewardShow" prefab under a parent, AddItem lists what was
/// given, ShowReward shows one icon and amount a reward, and the confirm button closes it and runs
/// the callback given to Init.
/// </summary>
public class RewardShow : MonoBehaviour
{
    private Action mOnClose;
    private Dictionary<int, int> rewards = new Dictionary<int, int>();

    public static RewardShow Create(GameObject parent)
    {
        GameObject prefab = Resources.Load<GameObject>("UI/Prefab/UIprefab/Panel - RewardShow");
        GameObject go = NGUITools.AddChild(parent, prefab);
        go.SetActive(false);
        return go.AddComponent<RewardShow>();
    }

    public void Init(Action onClose)
    {
        mOnClose = onClose;
    }

    public void AddItem(int itemId, int count)
    {
        int old;
        rewards.TryGetValue(itemId, out old);
        rewards[itemId] = old + count;
    }

    public void ShowReward()
    {
        GameObject grid = GenericHelper.FindChildByName(gameObject, "Grid", true);
        GameObject template = GenericHelper.FindChildByName(gameObject, "Item", true);
        foreach (KeyValuePair<int, int> reward in rewards)
        {
            GameObject item = NGUITools.AddChild(grid, template);
            item.SetActive(true);
            GenericHelper.FindChildWidgetByName<UISprite>(item, "Sprite", true).spriteName = GameDataMng.GameInfo.ItemConfig[reward.Key].Image;
            GenericHelper.FindChildWidgetByName<UILabel>(item, "Label", true).text = "x" + reward.Value;
        }
        grid.GetComponent<UIGrid>().repositionNow = true;

        GameObject buttonConfirm = GenericHelper.FindChildByName(gameObject, "ButtonConfirm", true);
        UIEventListener.Get(buttonConfirm).onClick = OnConfirm;

        gameObject.SetActive(true);
    }

    void OnConfirm(GameObject go)
    {
        Destroy(gameObject);
        if (mOnClose != null)
        {
            mOnClose();
        }
    }
}
