/*
 * Shows an all-in-one bundle that can be bought with real money. Start looks up the charge config
 * whose ProductID is 10001, wires the buttons and shows the price, or "unlocked" if the player
 * already owns the bundle. The buy button opens a confirm box that starts a store purchase.
 * OnBuyAwesome grants the contents: it unlocks and max-levels roles, grants eligible weapons at
 * max level, adds items, sets BoughtAwesome, saves, and plays a short effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAwesome : SceneState
{
    private ChargeConfig awesomeConfig = null;

    void Start()
    {
        // If several configs have ProductID 10001, the last one enumerated is kept.
        foreach (KeyValuePair<int, ChargeConfig> kvp in GameDataMng.GameInfo.ChargeConfig)
        {
            if (kvp.Value.ProductID == 10001)
            {
                awesomeConfig = kvp.Value;
            }
        }
        GameObject buttonReturn = GenericHelper.FindChildByName(this.gameObject, "ButtonCancel");
        GameObject buttonBuyAwesome = GenericHelper.FindChildByName(this.gameObject, "ButtonBuyAwesome");
        GameObject price = GenericHelper.FindChildByPartName(buttonBuyAwesome, "Label");

        UIEventListener.Get(buttonReturn).onClick = OnButtonReturn;
        UIEventListener.Get(buttonBuyAwesome).onClick = (go) =>
        {
            ShowMessage();
        };
        // PriceNum is divided by 100 for display, so a PriceNum of 600 shows as 6.
        price.GetComponent<UILabel>().text = string.Format("[00bc04]{0}[-]元解锁！",awesomeConfig.PriceNum / 100f);
        // Already-owned bundles replace the price text and disable the button's collider so it
        // cannot be clicked.
        if (GameDataMng.UserInfo.BoughtAwesome == true)
        {
            price.GetComponent<UILabel>().text = "已解锁";
            buttonBuyAwesome.GetComponent<BoxCollider>().enabled=false;
        }
    }

    public void OnNotEnoughDiamond(GameObject go)
    {
        // Destroys this panel before switching to the charge screen.
        Destroy(this.gameObject);
        UIStateManager.share.ToStateCharge(2);   //钻石界面
    }

    void ShowMessage()
    {
        string body = string.Format("是否花费[00bc04]{0}[-]元解锁大礼包？", awesomeConfig.PriceNum / 100f);

        UIMessageBox.Create(mUIRoot, new MessageBoxData()
        {
            body = body
        }, (n) =>
        {
            // 1 is the confirming choice. The store purchase uses the ProductID as its product id
            // string.
            if (n == 1)
            {
                StoreHelper storeHelper = StoreHelper.getInstance();
                string id = awesomeConfig.ProductID.ToString();
                storeHelper.Buy(id);
            }
        });

    }
    public void OnBuyAwesome()
    {
        GameObject go = GenericHelper.FindChildByName(this.gameObject, "ButtonBuyAwesome");
        GameObject awsomeOff = GenericHelper.FindChildByName(this.gameObject, "Awesomeoff");
        awsomeOff.GetComponent<Animation>().animation.Play();
        // The coroutine is started by name, and awsomeOff is passed as its argument.
        StartCoroutine("AwesomeEffect", awsomeOff);
        UILabel price = GenericHelper.FindChildWidgetByName<UILabel>(go, "Label");
        price.text = "已解锁";
        go.GetComponent<BoxCollider>().enabled = false;
        // Uses the count of shootData entries as the number of role indices to unlock, from 0 up
        // to count minus 1.
        int count = GameDataMng.GameInfo.shootData.Count;
        for (int i = 0; i < count; i++)
        {
            RoleInfo roleInfo = UserInfoUtil.GetOneRoleInfo(i);
            roleInfo.UnLock();
            roleInfo.Level = roleInfo.GetMaxLevel();
        }
        foreach (WeaponData infoData in GameDataMng.GameInfo.weaponData)
        {
            // Grants only weapons that are neither skill-used nor locked, and raises each one to
            // max level through userWeapons.
            if (!infoData.isSkillUsed && !infoData.locked)
            {
                int wid = infoData.id;
                UserInfoUtil.AddWeapon(WeaponInfo.Create(wid));
                GameDataMng.UserInfo.userWeapons[wid].ToMaxLevel();//满级
            }
        }
        UserInfoUtil.AddItem(3, 999);//体力

        UserInfoUtil.AddBuyingItem(13, 99);//水晶
        UserInfoUtil.AddBuyingItem(7, 99);//烤肉驴
        UserInfoUtil.AddBuyingItem(5, 99);//幻术水晶

        GameDataMng.UserInfo.BoughtAwesome = true;
        UIStateManager.share.ShowCommon(true);
        UserInfoUtil.Save();
    }

    /// <summary>
    /// Waits 0.8 seconds so the unlock animation can play, then hides the animated object and shows
    /// the effect object.
    /// </summary>
    IEnumerator AwesomeEffect(GameObject go)
    {
        yield return new WaitForSeconds(0.8f);
        go.SetActive(false);
        GameObject alreadyBuy = GenericHelper.FindChildByName(this.gameObject, "FX_haohaohao");
        alreadyBuy.SetActive(true);
    }

    public void OnButtonReturn(GameObject go)
    {
        UIStateManager.share.ToStateHomePage();
    }
}
