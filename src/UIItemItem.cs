using UnityEngine;

/// <summary>
/// One item card of the endless prepare screen (StatePrepare): icon, the number owned and the price;
/// the buy button buys one for gold or diamonds. mRoot is the parent of its message boxes; the hand
/// grenade's card also holds the screen's start button, which it binds and points the guide at once
/// the grenade is bought.
/// </summary>
public class UIItemItem : MonoBehaviour
{
    public GameObject mRoot;
    public GameObject buttonStart;

    private SkillDB.SkillData item;
    private UILabel labelNumber;

    public void Init(SkillDB.SkillData item)
    {
        this.item = item;

        GenericHelper.FindChildWidgetByName<UISprite>(gameObject, "Icon", true).spriteName = item.name;
        GenericHelper.FindChildWidgetByName<UILabel>(gameObject, "Name", true).text = item.showName;
        GenericHelper.FindChildWidgetByName<UILabel>(gameObject, "Price", true).text = item.price.ToString();
        GenericHelper.FindChildWidgetByName<UISprite>(gameObject, "Money", true).spriteName = GameDataMng.GameInfo.ItemConfig[item.priceType].Image;
        labelNumber = GenericHelper.FindChildWidgetByName<UILabel>(gameObject, "Number", true);

        GameObject buttonBuy = GenericHelper.FindChildByName(gameObject, "ButtonBuy", true);
        UIEventListener.Get(buttonBuy).onClick = OnBuy;

        if (buttonStart != null)
        {
            PlayerGuideMain.share.InitData(buttonBuy.transform, new Transform[] { buttonBuy.transform }, GuideManager.GuideType.SecondBattleBuyItems);
        }

        Refresh();
    }

    public void Refresh()
    {
        labelNumber.text = UserInfoUtil.GetItemNum(item.id).ToString();
    }

    void OnBuy(GameObject go)
    {
        // priceType is the currency: 1 gold, 2 diamonds.
        if (item.priceType == 1 && GameDataMng.UserInfo.Gold >= item.price)
        {
            UserInfoUtil.UseGold(item.price);
            GameRuntimeData.goldChange = true;
        }
        else if (item.priceType == 2 && GameDataMng.UserInfo.Diamond >= item.price)
        {
            UserInfoUtil.UseDiamond(item.price);
            GameRuntimeData.diamondChange = true;
        }
        else
        {
            MessageBoxData data = new MessageBoxData()
            {
                body = item.priceType == 1 ? "金币不足" : "钻石不足",
                Single = true
            };
            UIMessageBox.Create(mRoot, data, null);
            return;
        }

        UserInfoUtil.AddBuyingItem((int)item.id, 1);
        UIStateManager.share.ShowCommon(true);
        UserInfoUtil.Save();
        Refresh();

        if (buttonStart != null)
        {
            StatePrepare.Share.SetButtonStart(buttonStart);
            PlayerGuideMain.share.InitData(buttonStart.transform, new Transform[] { buttonStart.transform }, GuideManager.GuideType.SecondBattleStartFight);
        }
    }
}
