using UnityEngine;

/// <summary>
/// One treasure entry of StateTreasure (treasureConfig[id]): its price and the treasures left,
/// 1001 the daily normal treasures (normalTreasureTimes), the other the treasures found in runs
/// (treasureInGame). Opening one spends the price, draws from the entry's table and grants it;
/// mRoot is the panel's popup that shows what was drawn.
/// </summary>
public class UITreausre : MonoBehaviour
{
    public int id;
    public GameObject mRoot;

    private UILabel labelLeft;

    public void init()
    {
        TreasureConfig config = GameDataMng.GameInfo.treasureConfig[id];

        GameObject buttonBuy = GenericHelper.FindChildByName(gameObject, "ButtonBuy", true);
        UILabel labelPrice = GenericHelper.FindChildWidgetByName<UILabel>(gameObject, "Price", true);
        UISprite spriteMoney = GenericHelper.FindChildWidgetByName<UISprite>(gameObject, "Money", true);
        labelLeft = GenericHelper.FindChildWidgetByName<UILabel>(gameObject, "Left", true);

        labelPrice.text = config.buyingAmount.ToString();
        spriteMoney.spriteName = GameDataMng.GameInfo.ItemConfig[config.buyingType].Image;
        ShowLeft();

        UIEventListener.Get(buttonBuy).onClick = OnBuy;
    }

    int GetLeft()
    {
        if (id == 1001)
        {
            return GameDataMng.UserInfo.normalTreasureTimes;
        }
        return GameDataMng.UserInfo.treasureInGame;
    }

    void ShowLeft()
    {
        labelLeft.text = string.Format("剩余{0}次", GetLeft());
    }

    void OnBuy(GameObject go)
    {
        TreasureConfig config = GameDataMng.GameInfo.treasureConfig[id];

        if (GetLeft() <= 0)
        {
            UIMessageBox.Create(SceneState.mUIRoot, new MessageBoxData("次数已用完", true), null);
            return;
        }

        // buyingType is the currency: 1 gold, 2 diamonds.
        if (config.buyingType == 1 && GameDataMng.UserInfo.Gold >= config.buyingAmount)
        {
            UserInfoUtil.UseGold(config.buyingAmount);
        }
        else if (config.buyingType == 2 && GameDataMng.UserInfo.Diamond >= config.buyingAmount)
        {
            UserInfoUtil.UseDiamond(config.buyingAmount);
        }
        else
        {
            UIMessageBox.Create(SceneState.mUIRoot, new MessageBoxData(config.buyingType == 1 ? "金币不足" : "钻石不足", true), null);
            return;
        }

        if (id == 1001)
        {
            GameDataMng.UserInfo.normalTreasureTimes--;
        }
        else
        {
            GameDataMng.UserInfo.treasureInGame--;
        }

        int itemId = 0;
        int num = Utility.Draw(config.drawID, ref itemId);
        UserInfoUtil.AddItem(itemId, num);
        UIStateManager.share.ShowCommon(true);
        UserInfoUtil.Save();

        ShowLeft();
        ShowReward(itemId, num);
    }

    /// <summary>
    /// The same popup as the mission reward: an icon, the amount and a button that closes it.
    /// </summary>
    void ShowReward(int itemId, int num)
    {
        GameObject button = GenericHelper.FindChildByName(mRoot, "buttonAll", true);
        UISprite icon = GenericHelper.FindChildWidgetByName<UISprite>(mRoot, "Spritebg", true);
        UILabel label = GenericHelper.FindChildWidgetByName<UILabel>(mRoot, "LabelNum", true);

        UIEventListener.Get(button).onClick = delegate(GameObject g)
        {
            mRoot.SetActive(false);
        };

        icon.spriteName = GameDataMng.GameInfo.ItemConfig[itemId].Image;
        label.text = "x" + num;
        mRoot.SetActive(true);
    }
}
