/*
 * Drives one shop row for a charge config. Init calls Start directly; the m_start guard keeps the
 * child lookups and click wiring from running twice. Init then fills the icon, name, discount
 * badge and price. Clicking sell follows one of two paths. Product 2 is bought with real money
 * through the store after a confirm box, with an analytics charge request on non-zero platforms.
 * Everything else is checked against diamonds, then deducted and granted locally and saved.
 * JudgeItemType sets runtime change flags for gold, diamonds or energy.
 */
using UnityEngine;

public class UIChargeItem : MonoBehaviour
{
    ChargeConfig chargeConfig;
    ItemConfig productInfo;	 //购买的道具
    ItemConfig priceInfo;	 //购买该道具花费的道具
    /// <summary>
    /// Row index, used to pick the icon variant.
    /// </summary>
    int idx;

    UISprite pIconSprite;
    UILabel pNameLabel;

    UISprite moneySprite;
    UILabel moneyLabel;

    GameObject sellBtn;

    GameObject firstBuyObj;

    GameObject discount;

    /// <summary>
    /// Set by TDChargeRequest and read by TDChargeSuccess, so a success report only makes sense
    /// after a request.
    /// </summary>
    string orderID;

    private GameObject parent;
    private bool m_start=false;
    /// <summary>
    /// Unity also calls Start after Init has already called it, so the flag makes the second call
    /// return at once.
    /// </summary>
    void Start()
    {
        if (m_start)
        {
            return;
        }
        m_start = true;

        pIconSprite = GenericHelper.FindChildByName(this.gameObject, "pIcon").GetComponent<UISprite>();
        pNameLabel = GenericHelper.FindChildByName(this.gameObject, "pName").GetComponent<UILabel>();
        moneySprite = GenericHelper.FindChildByName(this.gameObject, "money").GetComponent<UISprite>();
        moneyLabel = GenericHelper.FindChildByName(this.gameObject, "price").GetComponent<UILabel>();
        discount = GenericHelper.FindChildByName(this.gameObject,"Discount");

        sellBtn = GenericHelper.FindChildByName(this.gameObject, "Button - Sell");

        firstBuyObj = GenericHelper.FindChildByName(this.gameObject, "Labelcharge");

        UIEventListener.Get(sellBtn).onClick = SellBtnCallback;
    }

    public void Init(GameObject parent, ChargeConfig config, int index)
    {
        Start();
        this.parent = parent;
        this.chargeConfig = config;  
        this.idx = index;

        firstBuyObj.SetActive(false);
        // TryGetValue leaves the config null when an id is missing. The asserts below report that
        // case.
        GameDataMng.GameInfo.ItemConfig.TryGetValue(config.ProductID, out productInfo);
        GameDataMng.GameInfo.ItemConfig.TryGetValue(config.PriceID, out priceInfo);
        MyDebug.Assert(productInfo != null, "productInfo is null!");
        MyDebug.Assert(priceInfo != null, "priceInfo is null!");

        // Icon name is the product image plus the index. For product 2, any index of 6 or more is
        // capped to 5, so index 7 gives Image_5.
        pIconSprite.spriteName = string.Format("{0}_{1}", productInfo.Image, index);
        if(productInfo.ID == 2 && index >= 6)
        {
            pIconSprite.spriteName = string.Format("{0}_{1}", productInfo.Image, 5);
        }
        if (productInfo.ID == 2 && GameDataMng.UserInfo.firstPayFlag == 0)
        {
            firstBuyObj.SetActive(false);
        }
        
        pNameLabel.text = string.Format("购买{0}{1}", chargeConfig.ProductNum, productInfo.Name);

        // A non-zero discount shows a badge such as "+20%".
        if(chargeConfig.discount != 0)
        {
            discount.SetActive(true);
            UILabel  label=GenericHelper.FindChildByName(discount, "Label").GetComponent<UILabel>();
            label.text = "+" + chargeConfig.discount.ToString() + "%";
        } 
        else
        {
            discount.SetActive(false);
        }
        moneySprite.spriteName = priceInfo.Image;

        // Products 2 and 10001 store prices in hundredths, so 600 shows as 6. Other prices are
        // shown as stored.
        if(productInfo.ID == 2 || productInfo.ID == 10001)
        {
            moneyLabel.text = (chargeConfig.PriceNum / 100f).ToString();
        }
        else
        {
            moneyLabel.text = chargeConfig.PriceNum.ToString();
        }
    }
    /// <summary>
    /// Redraws with the stored parent, config and index. It needs an earlier call to the
    /// three-argument Init.
    /// </summary>
    public void Init()
    {
         
        Init(parent,this.chargeConfig,this.idx);
    }

	public void SellItem(GameObject go)
	{
		SellBtnCallback (go);
	}

    void SellBtnCallback(GameObject go)
    {
        string tip = string.Format("是否花费[00bc04]{0}[-]{1}购买[00bc04]{2}[-]{3}？", 
            chargeConfig.PriceNum, priceInfo.Name, chargeConfig.ProductNum, productInfo.Name);
        //充值
        if (productInfo.ID == 2)
        {
            // The format skips argument {1}, so the price-item name is not shown for real-money
            // buys.
            tip = string.Format("是否花费[00bc04]{0}[-]RMB购买[00bc04]{2}[-]{3}？",
            chargeConfig.PriceNum/100f, priceInfo.Name, chargeConfig.ProductNum, productInfo.Name);
            if (PlatformHelper.PlatType != 0)
            {           
                TDChargeRequest();
            }
            UIMessageBox.Create(SceneState.mUIRoot, new MessageBoxData()
            {
                body = tip,
                OKString = "购买"
            }, (n) =>
            {
                if (n == 1)
                {
                    StoreHelper storeHelper = StoreHelper.getInstance();
                    // The store product id sent to Buy is the PriceNum written as a string.
                    string id = chargeConfig.PriceNum.ToString();
                    int num = chargeConfig.ProductNum;
                    JudgeItemType(chargeConfig.ProductID);
                    

                    storeHelper.Buy(id);
                    UIStateManager.share.ShowCommon(true);
                }
            });
            return;
        }
        // CheckDiamond receives the price. Only its callback shows the confirm box, and only
        // confirming (n == 1) deducts, grants and saves.
        Utility.CheckDiamond(SceneState.mUIRoot, chargeConfig.PriceNum, () =>{           
            UIMessageBox.Create(SceneState.mUIRoot, new MessageBoxData(tip),
            (n) =>
            {
                if (n == 1)
                {
                    UserInfoUtil.UseDiamond(chargeConfig.PriceNum);
                    UserInfoUtil.AddItem(chargeConfig.ProductID, chargeConfig.ProductNum);
                    JudgeItemType(chargeConfig.ProductID);
                    UIStateManager.share.ShowCommon(true);

                    string buyName = "购买金币";
                    // Product 3 is logged as an energy purchase, and every other product as a gold
                    // purchase.
                    if (chargeConfig.ProductID == 3)
                    {
                        buyName = "购买体力";
                    }
                    TalkingDataHelper.OnPurchaseItem(buyName, 1, chargeConfig.PriceNum);
                    UserInfoUtil.Save();
                }
            });
        });
    }

    void TDChargeRequest()
    {
        string deviceId = TalkingDataHelper.GetDeviceId();
        string time = ServerTime.CurrentSecond.ToString();
        // Order id is device id, current server second, "V", then the config ID. For example,
        // "dev", 12345 and 8 give "dev12345V8".
        orderID = string.Format("{0}{1}V{2}", deviceId, time, chargeConfig.ID );
        GameRuntimeData.orderId = orderID;
        string gainAccountName = string.Format("{0}RMB购买{1}{2}", chargeConfig.PriceNum, chargeConfig.ProductNum, productInfo.Name);
        TalkingDataHelper.OnChargeRequest(orderID, gainAccountName, chargeConfig.PriceNum, priceInfo.Name, chargeConfig.ProductNum, "SDK");


    }

    void TDChargeSuccess()
    {
        TalkingDataHelper.OnChargeSuccess(orderID);
    }

    /// <summary>
    /// Only types 1 to 3 set a flag. Other types change nothing.
    /// </summary>
    void JudgeItemType(int type)
    {
        if (type == 1)//表示是充值金币
        {
            GameRuntimeData.goldChange = true;
        }
        else if (type == 2)//表示是充值钻石
        {
            GameRuntimeData.diamondChange = true;
        }
        else if (type == 3)//充值体力
        {
            GameRuntimeData.energyChange = true;
        }
    }

}
