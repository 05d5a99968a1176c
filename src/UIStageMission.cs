/*
 * Shows the stage-mission panel for one stage and lets the player start it, buy a helper item or
 * close the panel. Create instantiates the panel prefab under a parent and stores the stage id and
 * callback. Start reads the mission config and the stage's mission info, fills labels and icons,
 * wires the buttons and may start a tutorial guide. Buying checks and spends gold or diamonds,
 * adds the item and flies a copy of its icon toward the start button. Cancel passes 0 and start
 * passes 1 to the callback, and both destroy the panel and the holder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIStageMission : MonoBehaviour
{
    public GameObject mRoot;
    public int mStageId;

    public Action<int> mCallback;
    public static bool isBossStage = false;
    StageMissionInfo playStageInfo;
    /// <summary>
    /// Set in Start and read by every purchase handler, so buying depends on Start having run.
    /// </summary>
    StageFiniteMissionConfig stageMission=null;
    SkillDB.SkillData skillData;
    /// <summary>
    /// Owned-count label beside the buy button, refreshed after each purchase.
    /// </summary>
    GameObject number;

    public static UIStageMission Create(GameObject parent,int stageId, Action<int> callback)
    {
        GameObject callMeObject = new GameObject();
        callMeObject.name = "StageMissionMessageBox";
        UIStageMission crtThis = callMeObject.AddComponent<UIStageMission>();
        
        GameObject stageMissionWindow = Resources.Load<GameObject>("UI/Prefab/UIprefab/Panel - StageMission");
        crtThis.mRoot = Instantiate(stageMissionWindow) as GameObject;
        crtThis.mRoot.transform.SetParent(parent.transform, false);

        crtThis.mStageId = stageId;
        crtThis.mCallback = callback;

        return crtThis;
    }

    void Start()
    {
        GameObject ConditionObject = mRoot.FindChildByName("Condition", true);
        GameObject ButtonCancel = mRoot.FindChildByName("ButtonCancel", true);
        GameObject ButtonAcquire = mRoot.FindChildByName("ButtonAcquire", true);
        GameObject prefixName = mRoot.FindChildByName("Name", true);
        GameObject stageLabel = ConditionObject.FindChildByName("Label1", true);
        GameObject spriteHead = mRoot.FindChildByName("Spritehead", true);
        GameObject buyItem = mRoot.FindChildByName("ButtonBuyBoom", true);

        number = buyItem.transform.parent.gameObject.FindChildByName("Number", true);
        // Keyed by GameRuntimeData.stageIDFinite rather than by mStageId.
        stageMission = UserInfoUtil.GetStageFiniteMissionConfig(GameRuntimeData.stageIDFinite);    

        spriteHead.GetComponent<UISprite>().spriteName = stageMission.spriteName;

        mRoot.FindChildByName("ButtonBuyBoom", true).SetActive(true);
        mRoot.FindChildByName("ItemBought", true).SetActive(false);

        playStageInfo = UserInfoUtil.GetStageMissionInfo(mStageId);
        // The acquire button is shown only when the mission info's locked field is 1.
        if (playStageInfo.locked == 1)  //闯关任务锁定状态
        {
            ButtonAcquire.SetActive(true);
        }
        else
        {
            ButtonAcquire.SetActive(false);
        }

        if (stageMission != null)
        {
            string desc = stageMission.description;
            // Every capital X in the description is replaced by starThree.
            desc = desc.Replace("X", stageMission.starThree.ToString());
            stageLabel.GetComponent<UILabel>().text = desc;

            ItemConfig itemConfig;
            // priceType is a key into ItemConfig, and its Image becomes the currency icon.
            // TryGetValue leaves itemConfig null when the key is absent.
            GameDataMng.GameInfo.ItemConfig.TryGetValue(stageMission.priceType, out itemConfig);

            // itemID is cast to SkillEnum to fetch the item's display name, sprite name and id.
            skillData = Database.instance.skillDB.getSkillData((SkillDB.SkillEnum)stageMission.itemID);

            var buyButtonLBL = buyItem.FindChildWidgetByName<UILabel>("Label1", true);
            buyButtonLBL.text = string.Format("点击购买{0}个{1}", stageMission.buyingAmount, skillData.showName);
                        
            var itemIcon = buyItem.transform.parent.gameObject.FindChildByName("ItemIcon", true);

            var spriteTipClick = itemIcon.FindChildWidgetByName<UISprite>("SpriteTipClick", true);
            spriteTipClick.spriteName = skillData.name;

            number.GetComponent<UILabel>().text = UserInfoUtil.GetItemNum(skillData.id).ToString();            

            var moneySprite = buyItem.FindChildWidgetByName<UISprite>("Spritemoney", true);
            moneySprite.spriteName = itemConfig.Image;

            var buyItemPrice = buyItem.FindChildWidgetByName<UILabel>("Label2", true);
            buyItemPrice.text = stageMission.price.ToString();
        }

        // Stage 1 starts a guide pointing at the condition label. Clicking that label moves the
        // guide to the buy button, and buying moves it to the start button.
        if (stageMission.stageID == 1)
        {
            PlayerGuideMain.share.InitData(stageLabel.transform, new Transform[] { stageLabel.transform }, GuideManager.GuideType.FirstCheckMission);
        }

        mRoot.SetActive(true);
        UIEventListener.Get(ButtonCancel).onClick = this.OnButtonCancel;
        // += adds to any handlers already on these objects, while cancel uses = and replaces them.
        UIEventListener.Get(ButtonAcquire).onClick += this.OnButtonAcquire;
        UIEventListener.Get(stageLabel).onClick += this.OnButtonCheckMission;
        UIEventListener.Get(buyItem).onClick += this.OnBuyBoom;
        
        // The title wraps the stage id in a fixed prefix and suffix.
        prefixName.GetComponentInChildren<UILabel>().text = "第" + mStageId + "关";
    }

    private void OnButtonCheckMission(GameObject go)
    {        
        GameObject buyItem = mRoot.FindChildByName("ButtonBuyBoom", true);
        PlayerGuideMain.share.InitData(buyItem.transform, new Transform[] { buyItem.transform }, GuideManager.GuideType.FirstBattleBuyItems);
    }

    //点击取消
    public void OnButtonCancel(GameObject go)
    {
        UIStateManager.share.ShowCommon(true);
        mRoot.SetActive(false);
        if (mCallback != null)
        {
            mCallback(0);
        }

        DestroyMe();
    }

    private string StrNum(string str,int num)
    {
        return System.Text.RegularExpressions.Regex.Replace(str, "\\d", num.ToString());
    }
    //点击闯关
    public void OnButtonAcquire(GameObject go)
    {  
        // The chosen stage is stored in user data before the callback runs, so the caller can read
        // it.
        GameDataMng.UserInfo.StageIdSelected = mStageId;
        mRoot.SetActive(false);
        if (mCallback != null)
        {
            mCallback(1);
        }

        DestroyMe();
    }

    public void DestroyMe()
    {
        Destroy(this.mRoot);
        Destroy(this.gameObject);
    }

    //点击购买
    public void OnBuyBoom(GameObject go)
    {
        // priceType 1 pays in gold and 2 in diamonds. Any other type, or too little money, takes
        // the not-enough path.
        bool buyResult = false;
        if (stageMission.priceType == 1 && GameDataMng.UserInfo.Gold >= stageMission.price)
        {
            buyResult = true;
        }
        else if (stageMission.priceType == 2 && GameDataMng.UserInfo.Diamond >= stageMission.price)
        {
            buyResult = true;
        }

        if (buyResult)
        {
            //买炸弹
            SetBuyingSituation();
        }
        else
        {
            //不足钱
            SetNotEnoughPrice();
        }

        // Advances the guide whether or not the purchase succeeded.
        GameObject ButtonAcquire = mRoot.FindChildByName("ButtonAcquire", true);
        PlayerGuideMain.share.InitData(ButtonAcquire.transform, new Transform[] { ButtonAcquire.transform }, GuideManager.GuideType.FirstBattleStartFight);
    }

    /// <summary>
    /// Spends the price, flags the matching currency as changed, adds buyingAmount of the item and
    /// re-reads the owned count from stored data.
    /// </summary>
    private void SetBuyingSituation()
    {
        if (stageMission.priceType == 1)
        {
            UserInfoUtil.UseGold(stageMission.price);
            GameRuntimeData.goldChange = true;
        }
        else if (stageMission.priceType == 2)
        {
            UserInfoUtil.UseDiamond(stageMission.price);
            GameRuntimeData.diamondChange = true;
        }
        
        UserInfoUtil.AddBuyingItem((int)skillData.id, stageMission.buyingAmount);
        UIStateManager.share.ShowCommon(true);
        number.GetComponent<UILabel>().text = UserInfoUtil.GetItemNum(skillData.id).ToString();

        setBuyingEffect();
    }

    private void SetNotEnoughPrice()
    {
        // Generic text for unknown price types; types 1 and 2 get currency-specific texts.
        string error = "资源不足";
        if (stageMission.priceType == 1)
        {
            error = "金币不足";
        }
        else if (stageMission.priceType == 2)
        {
            error = "钻石不足";
        }

        MessageBoxData tdata = new MessageBoxData()
        {
            body = error,
            Single = true
        };
        // Shown under the scene UI root, with a callback that ignores the result.
        UIMessageBox.Create(SceneState.mUIRoot, tdata, (n) =>
        {
            return;
        });
    }
    
    /// <summary>
    /// Copies the item icon, reparents it under the start button while keeping it in the same
    /// place, and tweens it to the button's local origin over 2 seconds.
    /// </summary>
    private void setBuyingEffect()
    {
        var icon = mRoot.FindChildByName("ItemIcon", true);
        var stage = mRoot.FindChildByName("ButtonAcquire", true);

        var cp = Instantiate(icon) as GameObject;
        // Parented to the icon's parent first so the copied local position lands on the icon. The
        // later reparent through Transform.parent keeps that world position.
        cp.transform.parent = icon.transform.parent;
        cp.transform.localPosition = icon.transform.localPosition;
        cp.transform.localRotation = Quaternion.identity;
        cp.transform.localScale = Vector3.one;
        cp.transform.parent = stage.transform;
        // Raised depth so the copy draws above widgets of lower depth.
        cp.GetComponent<UISprite>().depth = 100;

        iTween.MoveTo(cp, iTween.Hash("position", Vector3.zero, "time", 2f, "islocal", true));
        // Started by name, which allows one argument. The copy is destroyed after 0.8 s, before
        // the 2 s tween ends.
        StartCoroutine("DestroyBoughtItem", cp);
    }

    private System.Collections.IEnumerator DestroyBoughtItem(GameObject go)
    {
        yield return new WaitForSeconds(0.8f);
        GameObject.Destroy(go);
    }
}
