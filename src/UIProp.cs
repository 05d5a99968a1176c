/*
 * Shows one upgradable prop in the shop list and handles buying its next level with diamonds or
 * gold. Init must be given a key present in UserInfo.propList, whose value is the prop's current
 * effect. From that effect it derives the level, computes the price, shows the current and next
 * effect and hooks the sell button. Each successful purchase deducts currency; SetPropInfo then
 * writes the next effect back to propList, advances the cached level and next effect, and the data
 * is saved. The fields cached in Init are the shared state that later purchases advance one step
 * at a time.
 */
using System;
using Sirius;
using UnityEngine;

public class UIProp : MonoBehaviour
{
    private GameObject icon;    
    private GameObject propName;    
    private GameObject currentLevel;    
    private GameObject maxLevel;    
    private GameObject description;    
    private GameObject currentEffect;    
    private GameObject nextEffect;    
    private GameObject buttonSell;  
    private GameObject arrow;    
    private GameObject buttonMax;

    /// <summary>
    /// 0 means diamonds at a flat price; any other value means gold at a price that grows with the
    /// level.
    /// </summary>
    private int buyingType;
    private int buyingAmount;
    private int price = 0;
    private int id;
    private int level;
    /// <summary>
    /// Effect gained per level, also the divisor when the level is derived, so it must be non-zero.
    /// </summary>
    private int addedEffect;
    /// <summary>
    /// Effect the prop will have after the next purchase, kept addedEffect ahead of the stored
    /// value.
    /// </summary>
    private int nextLevelEffect;
    /// <summary>
    /// Effect at the top level: baseValue + (maxLevel - 1) * addedEffect.
    /// </summary>
    private int maxValue;
    private int baseValue;

    /// <summary>
    /// Can run twice, once from Init and once from Unity; the second run only finds the same
    /// children again.
    /// </summary>
    void Start()
    {
        icon = base.gameObject.FindChildByName("Icon", true);
        propName = base.gameObject.FindChildByName("Name", true);
        currentLevel = base.gameObject.FindChildByName("CurrentLevel", true);
        maxLevel = base.gameObject.FindChildByName("MaxLevel", true);
        description = base.gameObject.FindChildByName("Description", true);
        currentEffect = base.gameObject.FindChildByName("CurrentEffect", true);
        nextEffect = base.gameObject.FindChildByName("NextEffect", true);
        buttonSell = base.gameObject.FindChildByName("Button - Sell", true);
        arrow = base.gameObject.FindChildByName("Arrow", true);
        buttonMax = base.gameObject.FindChildByName("Button - Max", true);


    }

    public void Init(int key, PropData prop)
    {
        // Called directly because Init may run before Unity's Start, and the child references are
        // needed below.
        Start();
        // Linear scan for the key. If nothing matches, no field is set and the sell button is not
        // wired.
        foreach(var item in GameDataMng.UserInfo.propList)
        {            
            if (key == item.Key)
            {
                id = key;
                addedEffect = prop.addedPerLevel;                

                buyingType = prop.buyingType;
                buyingAmount = prop.buyingAmount;

                nextLevelEffect = item.Value + addedEffect;
                baseValue = prop.baseValue;
                
                propName.GetComponent<UILabel>().text = prop.name;

                icon.GetComponent<UISprite>().spriteName = prop.propSpriteName;
                
                // With baseValue 10, addedEffect 5 and a stored value of 20, the level is (20 -
                // 10) / 5 + 1 = 3.
                level = (item.Value - baseValue) / addedEffect + 1;
                currentLevel.GetComponent<UILabel>().text = string.Format("LV.{0}", level);

                maxLevel.GetComponent<UILabel>().text = string.Format("LV.{0}", prop.maxLevel);
                
                description.GetComponent<UILabel>().text = prop.description;

                string currentEffText;
                // Ids 1022 and 1023 use a different unit suffix from every other prop.
                if(id == 1022 || id == 1023)
                {
                    currentEffText = string.Format("{0}分", item.Value);
                }
                else
                {
                    currentEffText = string.Format("{0}秒", item.Value);
                }
                currentEffect.GetComponent<UILabel>().text = currentEffText;
                
                maxValue = prop.baseValue + (prop.maxLevel - 1) * addedEffect;
                // At the top level the arrow, next effect and sell button are hidden and the max
                // button is shown.
                if (item.Value == maxValue)
                {
                    //满级
                    arrow.SetActive(false);
                    nextEffect.SetActive(false);
                    buttonSell.SetActive(false);
                    buttonMax.SetActive(true);                    
                }
                else
                {
                    //未满级
                    arrow.SetActive(true);
                    nextEffect.SetActive(true);
                    buttonSell.SetActive(true);
                    buttonMax.SetActive(false);

                    string tmpEffect;
                    if (id == 1022 || id == 1023)
                    {
                        tmpEffect = string.Format("{0}分", nextLevelEffect);
                    }
                    else
                    {
                        tmpEffect = string.Format("{0}秒", nextLevelEffect);
                    }
                    nextEffect.GetComponent<UILabel>().text = tmpEffect;
                }

                var tmpSprite = buttonSell.FindChildWidgetByName<UISprite>("money", true);
                if (tmpSprite)
                {
                    tmpSprite.spriteName = prop.buyingSpriteName;
                }

                // Diamond props cost a flat buyingAmount. Gold props cost buyingAmount times the
                // current level, so 50 at level 3 gives 150.
                if (prop.buyingType == 0)
                {
                    price = prop.buyingAmount;
                }
                else
                {
                    price = prop.buyingAmount * level;
                }

                var tmpLabel = buttonSell.FindChildWidgetByName<UILabel>("price", true);
                if (tmpLabel)
                {
                    tmpLabel.text = price.ToString();
                }

                // Assigned with =, so calling Init again replaces the handler instead of adding
                // one.
                UIEventListener.Get(buttonSell).onClick = OnUpgradeProp;
                // Stops at the first matching key.
                break;
            }
        }
        
    }

    /// <summary>
    /// Compares the currency chosen by buyingType with price. On success it pays and advances one
    /// level; otherwise it opens a single-button message box under the "Test" child of the main
    /// menu's charge panel.
    /// </summary>
    private void OnUpgradeProp(GameObject go)
    {
        if(buyingType == 0) //钻石
        {
            if (GameDataMng.UserInfo.Diamond >= price)
            {
                UserInfoUtil.UseDiamond(price);
                SetPropInfo();                 
                UserInfoUtil.Save();
            }
            else
            {
                // The message box host is located by scene object names, so these objects must
                // exist in the scene.
                var panelCharge = GameObject.Find("pfMainMenu_Portrait");
                var panelTest = panelCharge.FindChildByPartName("Panel - Charge", true);
                var test = panelTest.FindChildByName("Test");
                var messageBox = new MessageBoxData
                {
                    body = "钻石不足",
                    Single = true
                };
                UIMessageBox.Create(test, messageBox, null);
            }
        }
        else ////金币
        {
            if (GameDataMng.UserInfo.Gold >= price)
            {
                UserInfoUtil.UseGold(price);
                // Raising the gold price by buyingAmount keeps it equal to buyingAmount times the
                // new level: 150 at level 3 becomes 200. The diamond branch leaves its flat price
                // unchanged.
                price += buyingAmount; // price total increase
                var tmpLabel = buttonSell.FindChildWidgetByName<UILabel>("price", true);
                if (tmpLabel)
                {
                    tmpLabel.text = price.ToString();
                }
                SetPropInfo();
                UserInfoUtil.Save();
                
            }
            else
            {
                //no gold
                var panelCharge = GameObject.Find("pfMainMenu_Portrait");
                var panelTest = panelCharge.FindChildByPartName("Panel - Charge", true);
                var test = panelTest.FindChildByName("Test");
                var messageBox = new MessageBoxData
                {
                    body = "金币不足",
                    Single = true
                };
                UIMessageBox.Create(test, messageBox, null);
            }
        }        
    }

    /// <summary>
    /// Advances one level. The effect that was "next" becomes current and is stored in propList,
    /// and the next effect moves another addedEffect ahead. With nextLevelEffect 25 and addedEffect
    /// 5, the labels show 25 and 30, and the cached value becomes 30.
    /// </summary>
    private void SetPropInfo()
    {
        UIStateManager.share.ShowCommon(true);
        string currentText;
        string nextText;
        if (id == 1022 || id == 1023)
        {
            currentText = string.Format("{0}分", nextLevelEffect);
            nextText = string.Format("{0}分", nextLevelEffect + addedEffect);
        }
        else
        {
            currentText = string.Format("{0}秒", nextLevelEffect);
            nextText = string.Format("{0}秒", nextLevelEffect + addedEffect);
        }
        
        // Compares the value just bought with maxValue, so reaching the top level switches to the
        // max button.
        if (nextLevelEffect == maxValue)
        {
            arrow.SetActive(false);
            nextEffect.SetActive(false);
            buttonSell.SetActive(false);
            buttonMax.SetActive(true);
        }
        else
        {
            arrow.SetActive(true);
            nextEffect.SetActive(true);
            buttonSell.SetActive(true);
            buttonMax.SetActive(false);
        }

        currentEffect.GetComponent<UILabel>().text = currentText;
        nextEffect.GetComponent<UILabel>().text = nextText;

        level = level + 1;
        currentLevel.GetComponent<UILabel>().text = string.Format("LV.{0}", level);
        // Stored before nextLevelEffect advances; swapping these two lines would save a value one
        // level too high.
        GameDataMng.UserInfo.propList[id] = nextLevelEffect;
        nextLevelEffect = nextLevelEffect + addedEffect;
    }
        
}
